-- Stand-in for SQL Server's system catalog, as the program reads it, for MariaDB: each database
-- that the SQL Server stand-in serves holds these tables and functions.
CREATE TABLE sysobjects (id INT PRIMARY KEY, name VARCHAR(128) NOT NULL, xtype CHAR(2) NOT NULL);
CREATE TABLE syscomments (id INT NOT NULL, colid SMALLINT NOT NULL, text VARCHAR(4000) NOT NULL, encrypted TINYINT NOT NULL DEFAULT 0);
CREATE TABLE syscolumns (id INT NOT NULL, colid SMALLINT NOT NULL, name VARCHAR(128) NOT NULL, xtype TINYINT UNSIGNED NOT NULL, length SMALLINT NOT NULL);
CREATE TABLE systypes (xtype TINYINT UNSIGNED PRIMARY KEY, name VARCHAR(128) NOT NULL);
INSERT INTO systypes VALUES (56, 'int'), (61, 'datetime'), (104, 'bit'), (106, 'decimal'), (167, 'varchar'), (175, 'char'), (231, 'nvarchar');

CREATE FUNCTION OBJECT_NAME(object_id INT) RETURNS VARCHAR(128) READS SQL DATA
	RETURN (SELECT name FROM sysobjects WHERE id = object_id);

-- 1 where the object's xtype is the one that the property asks for, else 0; NULL for another property.
CREATE FUNCTION OBJECTPROPERTY(object_id INT, property VARCHAR(64)) RETURNS INT READS SQL DATA
	RETURN (SELECT xtype = CASE property WHEN 'IsProcedure' THEN 'P' WHEN 'IsReplProc' THEN 'RF' WHEN 'IsExtendedProc' THEN 'X'
		WHEN 'IsTrigger' THEN 'TR' WHEN 'IsTableFunction' THEN 'TF' WHEN 'IsScalarFunction' THEN 'FN'
		WHEN 'IsInlineFunction' THEN 'IF' WHEN 'IsView' THEN 'V' WHEN 'IsUserTable' THEN 'U' END
		FROM sysobjects WHERE id = object_id);
