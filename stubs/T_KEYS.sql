-- The keys table of the stand-in mediator: KEYVALUE is the last key given out for a table's field.
CREATE TABLE T_KEYS (
   TABLENAME VARCHAR(64) NOT NULL,
   FIELDNAME VARCHAR(64) NOT NULL,
   KEYVALUE INTEGER NOT NULL DEFAULT 0,
   PRIMARY KEY (TABLENAME, FIELDNAME)
);
