-- SQL Server stand-in: the SMS stored procedure SPDLL_GetTransactionCodes (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT TransactionCodeID, TransactionCodeHi, TransactionCodeLo, Caption FROM TransactionCodes
WHERE (@aTransactionCodeID IS NULL OR TransactionCodeID = @aTransactionCodeID)
  AND (@aTransactionCodeHi IS NULL OR TransactionCodeHi = @aTransactionCodeHi)
ORDER BY TransactionCodeHi, TransactionCodeLo;
