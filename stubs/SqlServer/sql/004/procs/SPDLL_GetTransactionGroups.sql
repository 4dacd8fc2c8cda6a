-- SQL Server stand-in: the SMS stored procedure SPDLL_GetTransactionGroups (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT TransactionCodeHi, Caption FROM TransactionGroups
WHERE @aTransactionCodeHi IS NULL OR TransactionCodeHi = @aTransactionCodeHi ORDER BY TransactionCodeHi;
