-- The fixed tables of the device database (data/QuateRioMobile.sdf) that no code creates. The
-- start runs this file through the SqlServerCe stand-in when the database is missing. The product
-- tables (named with a leading underscore) come from the product modules (DatabaseBuilder).

-- Key/value settings (Settings.cs): MobileServer, AttachmentsPath, Sync<table>, Recent... rows.
CREATE TABLE Settings (
    Setting nVarChar(250) NOT NULL PRIMARY KEY,
    Value nText
);

-- Every simple lookup list, one row per value (SyncService.cs, SimpleLookupManager).
-- SimpleLookupOid is never given on insert: SQLite numbers an INTEGER PRIMARY KEY itself.
CREATE TABLE SimpleLookup (
    SimpleLookupOid INTEGER PRIMARY KEY,
    ValueOid int NOT NULL,
    LookupType nVarChar(250) NOT NULL,
    ValueText nVarChar(250)
);

-- Sync inserts lookup values and skips those already present by the duplicate-key error.
CREATE UNIQUE INDEX SimpleLookupValue ON SimpleLookup (LookupType, ValueOid);
