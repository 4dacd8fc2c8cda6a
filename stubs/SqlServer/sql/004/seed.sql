-- SQL Server stand-in: a small site for the SMS SDK's queries (every SPDLL_* query returns rows).
INSERT INTO AreaSets VALUES (1, 'Headquarters'), (2, 'Warehouse');
INSERT INTO Areas VALUES (1, 'Main Lobby'), (2, 'Server Room'), (3, 'Loading Dock'), (4, 'Parking');
INSERT INTO AreaSetAreas VALUES (1, 1), (1, 2), (2, 3), (2, 4);
INSERT INTO Timezones VALUES (1, 'Always'), (2, 'Business Hours');
INSERT INTO HolidaySets VALUES (1, 'Public Holidays');
INSERT INTO Cardholders VALUES
  (1, 'Alice', 'Anders', 'A', 0, 0, '2024-01-01 00:00:00', '2030-12-31 23:59:59'),
  (2, 'Bob', 'Brown', 'B', 1, 0, '2024-01-01 00:00:00', '2030-12-31 23:59:59'),
  (3, 'Carol', 'Clark', 'C', 0, 1, '2024-02-01 00:00:00', '2026-01-31 23:59:59'),
  (4, 'Dave', 'Dawson', 'D', 0, 0, '2023-06-01 00:00:00', '2030-12-31 23:59:59');
INSERT INTO Operators VALUES (4, 'dave'), (1, 'alice');
INSERT INTO UserDefinedFields VALUES (1, 'Engineering', 'E-1001', '555-0101'), (2, 'Sales', 'E-1002', '555-0102'),
  (3, 'Logistics', 'E-1003', '555-0103');
INSERT INTO BadgeTechnologies VALUES (1, 'Wiegand 26-bit'), (2, 'Magnetic stripe'), (3, 'Proximity'), (4, 'PIN');
INSERT INTO Badges VALUES (1, 1, '1000001', 101, 1234, 3), (2, 1, '1000002', 102, 0, 2), (3, 2, '2000001', 201, 0, 3),
  (4, 3, '3000001', 301, 5678, 3);
INSERT INTO AreaAccesses VALUES
  (1, 1, 1, 1, 0, '2024-01-01 00:00:00', '2030-12-31 23:59:59'),
  (2, 1, 2, 2, 0, '2024-01-01 00:00:00', '2030-12-31 23:59:59'),
  (3, 2, 1, 2, 1, '2024-01-01 00:00:00', '2030-12-31 23:59:59'),
  (4, 3, 3, 1, 0, '2024-02-01 00:00:00', '2026-01-31 23:59:59');
INSERT INTO DeviceTypes VALUES (1, 'Controller'), (2, 'Reader'), (3, 'Contact'), (4, 'Relay'), (5, 'Workstation');
INSERT INTO ContactTypes VALUES (1, 'Door Contact'), (2, 'Request to Exit'), (3, 'Alarm Input');
INSERT INTO Devices VALUES
  (1, 'Controller 1', 1, 1, 0, 0, '2024-03-01 12:00:00', 0, NULL),
  (2, 'Lobby Reader', 1, 2, 1, 0, '2024-03-01 12:00:00', 0, NULL),
  (3, 'Lobby Door Contact', 1, 3, 2, 1, '2024-03-01 12:00:00', 0, NULL),
  (4, 'Lobby Strike Relay', 1, 4, 1, 0, '2024-03-01 12:00:00', 0, NULL),
  (5, 'Server Room Reader', 2, 2, 1, 0, '2024-04-01 12:00:00', 0, NULL),
  (6, 'Dock Reader', 3, 2, 1, 0, '2024-04-10 12:00:00', 0, NULL),
  (7, 'Guard Workstation', 1, 5, 0, 0, '2024-03-01 12:00:00', 0, NULL),
  (8, 'Parking Reader', 4, 2, 1, 0, '2024-04-15 10:00:00', 1, '2024-04-15 10:00:00');
INSERT INTO TransactionGroups VALUES (1, 'Access'), (2, 'Alarms'), (512, 'Device Status');
INSERT INTO TransactionCodes VALUES (1, 1, 1, 'Access Granted'), (2, 1, 2, 'Access Denied'), (3, 2, 1, 'Door Forced Open'),
  (4, 2, 2, 'Door Held Open'), (5, 512, 1, 'Device Online'), (6, 512, 2, 'Device Offline');
INSERT INTO AlarmLabels VALUES
  (1, '2024-03-01 12:00:00', 0, 0, 'High Priority', 'Needs a guard at once', 1, 1, 0, 255, 16777215, 'Arial', 'Bold', 12,
   'alarm1.wav', 'alarm2.wav', 'alarm3.wav', 10, 30, 60),
  (2, '2024-03-01 12:00:00', 0, 1, 'Low Priority', 'Log and review', 0, 0, 1, 0, 16777215, 'Arial', 'Regular', 10,
   '', '', '', 0, 0, 0);
INSERT INTO AlarmInstructions VALUES (1, 1, 'Dispatch a guard to the door.'), (2, 1, 'Check the lobby camera.'),
  (3, 2, 'Note the event in the log book.');
INSERT INTO TrnHis (TrnHisID, TransactionCodeID, AreaID, ControllerID, DeviceID, CardholderID, OriginalCardholderName, EncodedID,
  WorkstationID, TransactionDateTime, IsAlarm, AlarmLabelID, SecuredDateTime, AcknowledgeDateTime, AcknowledgerName) VALUES
  (1001, 1, 1, 1, 2, 1, 'Alice Anders', '1000001', NULL, '2024-05-01 08:00:00', 0, NULL, NULL, NULL, NULL),
  (1002, 2, 2, 1, 5, 2, 'Bob Brown', '2000001', NULL, '2024-05-01 08:05:00', 0, NULL, NULL, NULL, NULL),
  (1003, 3, 1, 1, 3, NULL, '', '', 7, '2024-05-01 09:00:00', 1, 1, '2024-05-01 09:01:00', '2024-05-01 09:02:00', 'Dave Dawson'),
  (1004, 4, 3, 1, 6, 3, 'Carol Clark', '3000001', NULL, '2024-05-02 10:00:00', 1, 2, NULL, NULL, NULL),
  (1005, 1, 3, 1, 6, 3, 'Carol Clark', '3000001', NULL, '2024-05-02 11:00:00', 0, NULL, NULL, NULL, NULL);
INSERT INTO AlarmComments VALUES (1, 1003, 'Guard found the door closed.', 'Dave Dawson', '2024-05-01 09:05:00');
INSERT INTO OverrideTasks VALUES (1, 'Unlock Lobby', 'Unlock the lobby door', 4, '2024-03-01 12:00:00'),
  (2, 'Lock Lobby', 'Lock the lobby door', 4, '2024-03-01 12:00:00'),
  (3, 'Disable Dock Reader', 'Refuse every badge at the dock', 6, '2024-04-10 12:00:00');
INSERT INTO OverrideSets VALUES (1, 'Lockdown', 'Lock every door'), (2, 'Open House', 'Unlock the public doors');
INSERT INTO VideoServers VALUES (1, 10, 'NVR 4000', 'Lobby recorder', '127.0.0.1');
INSERT INTO VideoCameras VALUES
  (1, 1, 'Lobby Camera', 'Looks at the lobby door', 1, 2, 1, '1,2', 6, 1, 1, 5, 10, 3),
  (2, 1, 'Dock Camera', 'Looks at the loading dock', 2, 6, 2, '1,2', 6, 2, 1, 10, 20, NULL);
