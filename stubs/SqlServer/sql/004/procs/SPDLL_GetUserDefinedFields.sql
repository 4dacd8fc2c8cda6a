-- SQL Server stand-in: the SMS stored procedure SPDLL_GetUserDefinedFields (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT CardholderID, Department, EmployeeNumber, Phone FROM UserDefinedFields WHERE CardholderID = @aCardholderID;
