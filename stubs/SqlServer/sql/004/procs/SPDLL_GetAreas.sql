-- SQL Server stand-in: the SMS stored procedure SPDLL_GetAreas (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT AreaID, Caption FROM Areas a
WHERE (@aAreaID IS NULL OR AreaID = @aAreaID) AND (@aCaptionPrefix IS NULL OR Caption LIKE @aCaptionPrefix || '%')
  AND (@aAreaSetID IS NULL OR EXISTS (SELECT 1 FROM AreaSetAreas s WHERE s.AreaSetID = @aAreaSetID AND s.AreaID = a.AreaID))
ORDER BY Caption;
