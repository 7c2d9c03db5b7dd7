CREATE TABLE mq.script_teste (id int NOT NULL)
GO
INSERT INTO mq.script_teste (id) VALUES (1)
GO
INSERT INTO mq.script_teste (id) VALUES (2)
