-- Seed of the sync server replacement's SQLite database, run once when the data folder has none.
-- Product tables are laid out as the device's DatabaseBuilder makes them (DDLStatementCreator:
-- the fields of stubs/Signs/Recordsets.cs in order, first one the key, then the bookkeeping
-- columns); the NOT NULL marks are the server's own rules for uploaded rows.

CREATE TABLE _Signs (_SignsOid int PRIMARY KEY, _ID nVarChar(250) NOT NULL, _STREETNAME nVarChar(250),
    _SupportID nVarChar(250), _MUTCDCode nVarChar(250), _SizeHeight nVarChar(250), _SizeWidth nVarChar(250),
    _InstallDate nVarChar(250), _Condition nVarChar(250), _ReplacesID nVarChar(250), _Notes nText,
    _x float, _y float, _LocHDOP float, _LocPDOP float, _LocCorrectionType nVarChar(250),
    _LocReceiverType nVarChar(250), _LocEstimatedAccuracy nVarChar(250), _LocGPSDate nVarChar(250),
    inserted int, updated int, saved int);
CREATE TABLE _Signs_cgEvents (_cgEventsOid int PRIMARY KEY, _SignsOid int NOT NULL, _Completed int,
    _WhenStarted nVarChar(250), _WhenEnded nVarChar(250), _Activity nVarChar(250), _WorkOrder nVarChar(250),
    inserted int, updated int, saved int);
CREATE TABLE _Signs_cgInspections (_cgInspectionsOid int PRIMARY KEY, _SignsOid int NOT NULL,
    _InspectionDate nVarChar(250), _Rating nVarChar(250), inserted int, updated int, saved int);
CREATE TABLE _Signs_cgAttachments (_cgAttachmentsOid int PRIMARY KEY, _SignsOid int NOT NULL,
    _Attachment nVarChar(250) NOT NULL, _FileDateTime nVarChar(250), _Description nVarChar(250),
    inserted int, updated int, saved int, captured int, sizeonserver int, dateonserver nVarChar(25));
CREATE TABLE _Signs_cgCoordinates (_cgCoordinatesOid int PRIMARY KEY, _SignsOid int NOT NULL, _OrderedId int,
    _x float, _y float, _BreakFollows int, inserted int, updated int, saved int);
CREATE TABLE _cgMUTCDCodes (_cgMUTCDCodesOid int PRIMARY KEY, _ID nVarChar(250) NOT NULL, _Description nVarChar(250),
    _Attachment nVarChar(250), _Height nVarChar(250), _Width nVarChar(250), inserted int, updated int, saved int);

CREATE TABLE SimpleLookup (SimpleLookupOid INTEGER PRIMARY KEY AUTOINCREMENT, ValueOid int, LookupType nVarChar(250),
    ValueText nVarChar(250), UNIQUE (LookupType, ValueOid));

-- The server's own tables: settings, devices, per-device download queue (Kind 0 insert, 1 update,
-- 2 delete), which device created a row, oids of uploaded rows that got another number (kept until
-- the device has downloaded the row), and the autonumber settings per top-level table.
CREATE TABLE ServerSettings (Setting TEXT PRIMARY KEY, Value TEXT);
CREATE TABLE Devices (Device TEXT PRIMARY KEY COLLATE NOCASE, MacAddress TEXT, Registered int, LastSync TEXT);
CREATE TABLE SyncQueue (Device TEXT COLLATE NOCASE, TableName TEXT, Oid int, Kind int, PRIMARY KEY (Device, TableName, Oid));
CREATE TABLE RowOrigin (TableName TEXT, Oid int, Device TEXT COLLATE NOCASE, PRIMARY KEY (TableName, Oid));
CREATE TABLE Renumbered (Device TEXT COLLATE NOCASE, TableName TEXT, DeviceOid int, Oid int, PRIMARY KEY (Device, TableName, DeviceOid));
CREATE TABLE FieldSettings (TableName TEXT PRIMARY KEY, Prefix TEXT, Suffix TEXT, NextNumber int,
    AutoNumberMethod int, AutoEvent int, AutoInspection int, AttachmentDir TEXT);

INSERT INTO ServerSettings VALUES ('CoordTransIsLatLon', '1');
INSERT INTO ServerSettings VALUES ('CoordTransDatum', '0');
INSERT INTO ServerSettings VALUES ('CoordTransGrid', '0');
INSERT INTO ServerSettings VALUES ('CoordTransZone', '');
INSERT INTO ServerSettings VALUES ('CoordTransUnits', '0');
INSERT INTO ServerSettings VALUES ('Writer', '');

INSERT INTO FieldSettings VALUES ('_Signs', 'S', '', 100, 0, 1, 1, '');

INSERT INTO _Signs (_SignsOid, _ID, _STREETNAME, _SupportID, _MUTCDCode, _SizeHeight, _SizeWidth, _InstallDate,
    _Condition, _ReplacesID, _Notes, _x, _y) VALUES
    (1, 'S1', 'MAIN ST', 'P1', 'R1-1', '30 in', '30 in', '05/12/21', 'Good', NULL, 'North-east corner', -93.26520, 44.97760),
    (2, 'S2', 'MAIN ST', 'P1', 'R2-1', '30 in', '24 in', '05/12/21', 'Fair', NULL, NULL, -93.26450, 44.97790),
    (3, 'S3', 'OAK AVE', 'P2', 'W11-2', '30 in', '30 in', '08/03/22', 'Poor', NULL, 'Faded face', -93.26390, 44.97820),
    (4, 'S4', '1ST ST', 'P3', 'R1-1', '30 in', '30 in', '04/21/23', 'Good', NULL, NULL, -93.26600, 44.97730);

INSERT INTO _Signs_cgEvents (_cgEventsOid, _SignsOid, _Completed, _WhenStarted, _WhenEnded, _Activity, _WorkOrder) VALUES
    (1, 1, 1, '03/02/24', '03/02/24', 'Replace sign face', 'WO-1001'),
    (2, 3, 0, '04/15/24', NULL, 'Straighten post', NULL);

INSERT INTO _Signs_cgInspections (_cgInspectionsOid, _SignsOid, _InspectionDate, _Rating) VALUES
    (1, 1, '01/10/24', 'Good'),
    (2, 3, '02/20/24', 'Poor');

INSERT INTO _Signs_cgCoordinates (_cgCoordinatesOid, _SignsOid, _OrderedId, _x, _y, _BreakFollows) VALUES
    (1, 2, 1, -93.26470, 44.97780, 0),
    (2, 2, 2, -93.26450, 44.97790, 0),
    (3, 2, 3, -93.26430, 44.97800, 0);

INSERT INTO _cgMUTCDCodes (_cgMUTCDCodesOid, _ID, _Description, _Attachment, _Height, _Width) VALUES
    (1, 'R1-1', 'Stop', 'R1-1.bmp', '30 in', '30 in'),
    (2, 'R2-1', 'Speed Limit', 'R2-1.bmp', '30 in', '24 in'),
    (3, 'W11-2', 'Pedestrian Crossing', 'W11-2.bmp', '30 in', '30 in');

INSERT INTO SimpleLookup (ValueOid, LookupType, ValueText) VALUES
    (1, 'cgRoutes', '1ST ST'), (2, 'cgRoutes', 'MAIN ST'), (3, 'cgRoutes', 'OAK AVE'), (4, 'cgRoutes', 'ELM ST'),
    (1, 'cgSignConditions', 'Good'), (2, 'cgSignConditions', 'Fair'), (3, 'cgSignConditions', 'Poor');

-- The map's line and polygon layers (stubs/Signs/Spatial.cs): pavement markings and zones, their
-- oids apart from the signs' (the recent-records list of the page keeps oids only).
CREATE TABLE _Markings (_MarkingsOid int PRIMARY KEY, _ID nVarChar(250) NOT NULL, _Description nVarChar(250),
    inserted int, updated int, saved int);
CREATE TABLE _Markings_cgCoordinates (_cgCoordinatesOid int PRIMARY KEY, _MarkingsOid int NOT NULL, _OrderedId int,
    _x float, _y float, _BreakFollows int, inserted int, updated int, saved int);
CREATE TABLE _Zones (_ZonesOid int PRIMARY KEY, _ID nVarChar(250) NOT NULL, _Description nVarChar(250),
    inserted int, updated int, saved int);
CREATE TABLE _Zones_cgPCoordinates (_cgPCoordinatesOid int PRIMARY KEY, _ZonesOid int NOT NULL, _OrderedId int,
    _x float, _y float, inserted int, updated int, saved int);

INSERT INTO _Markings (_MarkingsOid, _ID, _Description) VALUES
    (101, 'M1', 'Centre line MAIN ST'), (102, 'M2', 'Crosswalk OAK AVE');
INSERT INTO _Markings_cgCoordinates (_cgCoordinatesOid, _MarkingsOid, _OrderedId, _x, _y, _BreakFollows) VALUES
    (1, 101, 1, -93.26620, 44.97700, 0), (2, 101, 2, -93.26500, 44.97735, 0), (3, 101, 3, -93.26370, 44.97785, 0),
    (4, 102, 1, -93.26425, 44.97790, 0), (5, 102, 2, -93.26395, 44.97750, 0);
INSERT INTO _Zones (_ZonesOid, _ID, _Description) VALUES (201, 'Z1', 'School zone');
INSERT INTO _Zones_cgPCoordinates (_cgPCoordinatesOid, _ZonesOid, _OrderedId, _x, _y) VALUES
    (1, 201, 1, -93.26420, 44.97800), (2, 201, 2, -93.26360, 44.97800), (3, 201, 3, -93.26360, 44.97840),
    (4, 201, 4, -93.26420, 44.97840);
