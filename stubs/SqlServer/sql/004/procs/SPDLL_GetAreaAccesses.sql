-- SQL Server stand-in: the SMS stored procedure SPDLL_GetAreaAccesses (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT x.AreaAccessID, x.Blocked, x.Activation, x.Expiration, x.AreaID, a.Caption AS AreaCaption, x.CardholderID,
  h.FirstName, h.LastName, x.TimezoneID, z.Caption AS TimezoneCaption
FROM AreaAccesses x JOIN Areas a ON a.AreaID = x.AreaID JOIN Cardholders h ON h.CardholderID = x.CardholderID
JOIN Timezones z ON z.TimezoneID = x.TimezoneID
WHERE (@aAreaAccessID IS NULL OR x.AreaAccessID = @aAreaAccessID) AND (@aAreaID IS NULL OR x.AreaID = @aAreaID)
  AND (@aCardholderID IS NULL OR x.CardholderID = @aCardholderID)
ORDER BY x.AreaAccessID;
