-- SQL Server stand-in: the SMS stored procedure SPDLL_GetOneTransaction (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT * FROM vw_Transactions WHERE TrnHisID = @aTrnHisID;
