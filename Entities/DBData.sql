CREATE TABLE Zips (
  ZipCode nvarchar(10) NOT NULL PRIMARY KEY,
  City nvarchar(50),
  County nvarchar(50),
  State nvarchar(2),
  tstamp blob,
  TaxRate decimal(18, 4) NOT NULL
);
CREATE TRIGGER Zips_Insert AFTER INSERT ON Zips
BEGIN UPDATE Zips SET tstamp = randomblob(8) WHERE ZipCode = NEW.ZipCode; END;
CREATE TRIGGER Zips_Update AFTER UPDATE ON Zips
BEGIN UPDATE Zips SET tstamp = randomblob(8) WHERE ZipCode = NEW.ZipCode; END;
