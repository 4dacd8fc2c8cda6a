-- SQL Server stand-in: the SMS stored procedure SPDLL_InsertAlarmComment (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
-- a comment on an alarm that the history holds; an unknown TrnHisID inserts nothing (0 rows)
INSERT INTO AlarmComments (AlarmCommentID, TrnHisID, Description, OperatorName, CommentDateTime)
SELECT @AlarmCommentID, @TrnHisID, @Description, @OperatorName, COALESCE(@CommentDateTime, GETDATE())
WHERE EXISTS (SELECT 1 FROM TrnHis WHERE TrnHisID = @TrnHisID AND IsAlarm = 1);
