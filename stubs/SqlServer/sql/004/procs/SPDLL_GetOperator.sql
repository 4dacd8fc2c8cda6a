-- SQL Server stand-in: the SMS stored procedure SPDLL_GetOperator (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT h.CardholderID, h.Initials, h.FirstName, h.LastName FROM Operators o JOIN Cardholders h ON h.CardholderID = o.CardholderID
WHERE @aCardholderID IS NULL OR o.CardholderID = @aCardholderID ORDER BY h.CardholderID;
