-- SQL Server stand-in: the SMS stored procedure SPDLL_GetCredentials (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT b.BadgeID, b.EncodedID, b.StampedID, b.KeypadID, b.BadgeTechnologyID, t.Caption AS BadgeTechnologyCaption, b.CardholderID
FROM Badges b JOIN BadgeTechnologies t ON t.BadgeTechnologyID = b.BadgeTechnologyID
WHERE (@aBadgeID IS NULL OR b.BadgeID = @aBadgeID) AND (@aEncodedID IS NULL OR b.EncodedID = @aEncodedID)
  AND (@aStampedID IS NULL OR b.StampedID = @aStampedID) AND (@aCardholderID IS NULL OR b.CardholderID = @aCardholderID)
ORDER BY b.BadgeID;
