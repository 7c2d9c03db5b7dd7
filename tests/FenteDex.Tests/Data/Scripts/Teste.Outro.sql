INSERT INTO mq.script_teste (id) VALUES (99)
