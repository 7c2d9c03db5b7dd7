CREATE TABLE mq.script_teste (id int NOT NULL, CATEGORIA varchar(20))
GO
INSERT INTO mq.script_teste (id) VALUES (1)
GO
INSERT INTO mq.script_teste (id) VALUES (2)
