-- SQL Server stand-in: the SMS stored procedure SPDLL_GetVideoServers (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT ModelID, VideoServer, Description, NetworkAddress FROM VideoServers ORDER BY VideoServerID;
