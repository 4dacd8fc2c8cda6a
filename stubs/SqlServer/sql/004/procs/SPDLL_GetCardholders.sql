-- SQL Server stand-in: the SMS stored procedure SPDLL_GetCardholders (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT CardholderID, FirstName, LastName, Blocked, APControlled, Activation, Expiration FROM Cardholders h
WHERE (@aCardholderID IS NULL OR CardholderID = @aCardholderID)
  AND (@aFirstnamePrefix IS NULL OR FirstName LIKE @aFirstnamePrefix || '%')
  AND (@aLastnamePrefix IS NULL OR LastName LIKE @aLastnamePrefix || '%')
  AND (@aBadgeEncodedID IS NULL OR EXISTS (SELECT 1 FROM Badges b WHERE b.CardholderID = h.CardholderID AND b.EncodedID = @aBadgeEncodedID))
  AND (@aBlocked IS NULL OR Blocked = @aBlocked)
  AND (@aAreaID IS NULL OR EXISTS (SELECT 1 FROM AreaAccesses x WHERE x.CardholderID = h.CardholderID AND x.AreaID = @aAreaID))
ORDER BY LastName, FirstName;
