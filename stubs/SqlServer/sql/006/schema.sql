-- SMS objects the DSR bridge (006) reads; SQLite dialect for the SQL Server stand-in.
CREATE TABLE IF NOT EXISTS LMSettings (Section nvarchar(50) NOT NULL, Ident nvarchar(50) NOT NULL, Value nvarchar(255));
CREATE TABLE AssaPublicSymbol (ID varchar(64) NOT NULL PRIMARY KEY, Value int NOT NULL);
