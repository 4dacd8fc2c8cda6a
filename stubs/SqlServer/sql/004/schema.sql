-- SQL Server stand-in: the SMS database tables that the SMS SDK (004) reads, in the plainest form its SPDLL_* procedures need.
-- Column types are T-SQL type names: the stand-in sends each result column with the declared type of its table column.
CREATE TABLE AreaSets (AreaSetID INTEGER PRIMARY KEY, Caption NVARCHAR(64) NOT NULL);
CREATE TABLE Areas (AreaID INTEGER PRIMARY KEY, Caption NVARCHAR(64) NOT NULL);
CREATE TABLE AreaSetAreas (AreaSetID INT NOT NULL, AreaID INT NOT NULL, PRIMARY KEY (AreaSetID, AreaID));
CREATE TABLE Timezones (TimezoneID INTEGER PRIMARY KEY, Caption NVARCHAR(64) NOT NULL);
CREATE TABLE HolidaySets (HolidaySetID INTEGER PRIMARY KEY, Caption NVARCHAR(64) NOT NULL);
CREATE TABLE Cardholders (CardholderID INTEGER PRIMARY KEY, FirstName NVARCHAR(64) NOT NULL, LastName NVARCHAR(64) NOT NULL,
  Initials NVARCHAR(8) NOT NULL DEFAULT '', Blocked BIT NOT NULL DEFAULT 0, APControlled BIT NOT NULL DEFAULT 0,
  Activation DATETIME NOT NULL, Expiration DATETIME NOT NULL);
-- operators are cardholders who may log in
CREATE TABLE Operators (CardholderID INTEGER PRIMARY KEY, LoginName NVARCHAR(64) NOT NULL);
-- user-defined fields: one text column a field
CREATE TABLE UserDefinedFields (CardholderID INTEGER PRIMARY KEY, Department NVARCHAR(64) NOT NULL DEFAULT '',
  EmployeeNumber NVARCHAR(32) NOT NULL DEFAULT '', Phone NVARCHAR(32) NOT NULL DEFAULT '');
CREATE TABLE BadgeTechnologies (BadgeTechnologyID INTEGER PRIMARY KEY, Caption NVARCHAR(64) NOT NULL);
CREATE TABLE Badges (BadgeID INTEGER PRIMARY KEY, CardholderID INT NOT NULL, EncodedID NVARCHAR(32) NOT NULL, StampedID INT NOT NULL,
  KeypadID INT NOT NULL DEFAULT 0, BadgeTechnologyID INT NOT NULL);
CREATE TABLE AreaAccesses (AreaAccessID INTEGER PRIMARY KEY, CardholderID INT NOT NULL, AreaID INT NOT NULL, TimezoneID INT NOT NULL,
  Blocked BIT NOT NULL DEFAULT 0, Activation DATETIME NOT NULL, Expiration DATETIME NOT NULL);
CREATE TABLE DeviceTypes (DeviceTypeID INTEGER PRIMARY KEY, Caption NVARCHAR(64) NOT NULL);
CREATE TABLE ContactTypes (ContactTypeID INTEGER PRIMARY KEY, Caption NVARCHAR(64) NOT NULL);
-- ParentID 0: top level; ContactTypeID 0: not a contact; DeleteFlag 1: deleted at DeletedDateTime
CREATE TABLE Devices (DeviceID INTEGER PRIMARY KEY, Caption NVARCHAR(64) NOT NULL, AreaID INT NOT NULL, DeviceTypeID INT NOT NULL,
  ParentID INT NOT NULL DEFAULT 0, ContactTypeID INT NOT NULL DEFAULT 0, ModifiedDateTime DATETIME NOT NULL,
  DeleteFlag BIT NOT NULL DEFAULT 0, DeletedDateTime DATETIME);
CREATE TABLE TransactionGroups (TransactionCodeHi INTEGER PRIMARY KEY, Caption NVARCHAR(64) NOT NULL);
CREATE TABLE TransactionCodes (TransactionCodeID INTEGER PRIMARY KEY, TransactionCodeHi INT NOT NULL, TransactionCodeLo INT NOT NULL,
  Caption NVARCHAR(64) NOT NULL);
-- alarm criteria ("alarm labels")
CREATE TABLE AlarmLabels (AlarmLabelID INTEGER PRIMARY KEY, ModifiedDateTime DATETIME NOT NULL, DeleteFlag INT NOT NULL DEFAULT 0,
  RerouteToDefault BIT NOT NULL, Caption NVARCHAR(64) NOT NULL, Description NVARCHAR(255) NOT NULL, ForceComments BIT NOT NULL,
  ForceLogin BIT NOT NULL, DeleteOnReroute BIT NOT NULL, TextColor INT NOT NULL, BackgroundColor INT NOT NULL,
  FontName NVARCHAR(64) NOT NULL, FontStyle NVARCHAR(32) NOT NULL, FontSize INT NOT NULL, UnackUnsecSound NVARCHAR(255) NOT NULL,
  UnackSecSound NVARCHAR(255) NOT NULL, AckUnsecSound NVARCHAR(255) NOT NULL, UnackUnsecInterval INT NOT NULL,
  UnackSecInterval INT NOT NULL, AckUnsecInterval INT NOT NULL);
CREATE TABLE AlarmInstructions (AlarmInstructionID INTEGER PRIMARY KEY, AlarmLabelID INT NOT NULL, Description NVARCHAR(255) NOT NULL);
-- transaction history; IsAlarm 1: an alarm (AlarmLabelID, SecuredDateTime, AcknowledgeDateTime, AcknowledgerName)
CREATE TABLE TrnHis (TrnHisID INTEGER PRIMARY KEY, TransactionCodeID INT NOT NULL, SystemID INT NOT NULL DEFAULT 1, AreaID INT NOT NULL,
  ControllerID INT NOT NULL, DeviceID INT NOT NULL, CardholderID INT, OriginalCardholderName NVARCHAR(128) NOT NULL DEFAULT '',
  IssueCode INT NOT NULL DEFAULT 0, CardReadData INT NOT NULL DEFAULT 0, KeyboardData INT NOT NULL DEFAULT 0,
  FloorNumber INT NOT NULL DEFAULT 0, WorkstationID INT, EncodedID NVARCHAR(32) NOT NULL DEFAULT '',
  TransactionDateTime DATETIME NOT NULL, IsAlarm BIT NOT NULL DEFAULT 0, AlarmLabelID INT, SecuredDateTime DATETIME,
  AcknowledgeDateTime DATETIME, AcknowledgerName NVARCHAR(128));
CREATE TABLE AlarmComments (AlarmCommentID INTEGER PRIMARY KEY, TrnHisID INT NOT NULL, Description NVARCHAR(1000) NOT NULL,
  OperatorName NVARCHAR(128) NOT NULL, CommentDateTime DATETIME NOT NULL);
CREATE TABLE OverrideTasks (OverrideTaskID INTEGER PRIMARY KEY, Caption NVARCHAR(64) NOT NULL, Description NVARCHAR(255) NOT NULL,
  DeviceID INT NOT NULL, ModifiedDateTime DATETIME NOT NULL);
CREATE TABLE OverrideSets (OverrideSetID INTEGER PRIMARY KEY, Caption NVARCHAR(64) NOT NULL, Description NVARCHAR(255) NOT NULL);
CREATE TABLE VideoServers (VideoServerID INTEGER PRIMARY KEY, ModelID INT NOT NULL, VideoServer NVARCHAR(64) NOT NULL,
  Description NVARCHAR(255) NOT NULL, NetworkAddress NVARCHAR(64) NOT NULL);
-- a camera shows the transactions of one group (TransactionCodeHi) whose lo codes are listed in SelectedTransactions
CREATE TABLE VideoCameras (ControlID INTEGER PRIMARY KEY, VideoServerID INT NOT NULL, Caption NVARCHAR(64) NOT NULL,
  Description NVARCHAR(255) NOT NULL, CameraNumber INT NOT NULL, DeviceID INT NOT NULL, TransactionCodeHi INT NOT NULL,
  SelectedTransactions NVARCHAR(255) NOT NULL, SelectedTransactionsSum INT NOT NULL, TimezoneID INT NOT NULL, HolidaySetID INT NOT NULL,
  VideoPreEvent INT NOT NULL, VideoPostEvent INT NOT NULL, CameraPosition INT);

-- one row a transaction, with every column the SDK's Transaction and Alarm read (a transaction may have no cardholder or workstation)
CREATE VIEW vw_Transactions AS
SELECT t.TrnHisID, t.TransactionCodeID, tc.TransactionCodeHi, tc.TransactionCodeLo, tc.Caption AS TransactionCodeCaption,
  t.AreaID, a.Caption AS AreaCaption,
  t.ControllerID, c.DeviceTypeID AS ControllerDeviceTypeID, c.Caption AS ControllerCaption, ct.Caption AS ControllerDeviceTypeCaption,
  t.DeviceID, d.DeviceTypeID, d.Caption AS DeviceCaption, dt.Caption AS DeviceTypeCaption, d.ParentID, d.ContactTypeID,
  COALESCE(k.Caption, '') AS ContactTypeCaption,
  t.OriginalCardholderName, COALESCE(t.CardholderID, 0) AS CardholderID, COALESCE(h.FirstName, '') AS FirstName,
  COALESCE(h.LastName, '') AS LastName, COALESCE(h.Initials, '') AS Initials, COALESCE(h.Blocked, 0) AS [Blocked:bit],
  COALESCE(h.APControlled, 0) AS [APControlled:bit], COALESCE(h.Activation, '1900-01-01') AS [Activation:datetime],
  COALESCE(h.Expiration, '1900-01-01') AS [Expiration:datetime],
  t.IssueCode, t.CardReadData, t.KeyboardData, t.FloorNumber,
  COALESCE(t.WorkstationID, 0) AS WorkstationID, COALESCE(w.DeviceTypeID, 0) AS WorkstationDeviceTypeID,
  COALESCE(w.Caption, '') AS WorkstationCaption, COALESCE(wt.Caption, '') AS WorkstationDeviceTypeCaption,
  t.EncodedID, t.TransactionDateTime, t.IsAlarm, t.AlarmLabelID, t.SecuredDateTime, t.AcknowledgeDateTime,
  COALESCE(t.AcknowledgerName, '') AS AcknowledgerName
FROM TrnHis t
JOIN TransactionCodes tc ON tc.TransactionCodeID = t.TransactionCodeID
JOIN Areas a ON a.AreaID = t.AreaID
JOIN Devices c ON c.DeviceID = t.ControllerID JOIN DeviceTypes ct ON ct.DeviceTypeID = c.DeviceTypeID
JOIN Devices d ON d.DeviceID = t.DeviceID JOIN DeviceTypes dt ON dt.DeviceTypeID = d.DeviceTypeID
LEFT JOIN ContactTypes k ON k.ContactTypeID = d.ContactTypeID
LEFT JOIN Cardholders h ON h.CardholderID = t.CardholderID
LEFT JOIN Devices w ON w.DeviceID = t.WorkstationID LEFT JOIN DeviceTypes wt ON wt.DeviceTypeID = w.DeviceTypeID;
