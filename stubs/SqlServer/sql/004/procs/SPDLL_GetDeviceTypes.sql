-- SQL Server stand-in: the SMS stored procedure SPDLL_GetDeviceTypes (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT DeviceTypeID, Caption FROM DeviceTypes ORDER BY DeviceTypeID;
