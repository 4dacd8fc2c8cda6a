using System;

namespace SMS {

	/// <summary>
	/// An AlarmComment classes. We can look at it in class SMS::Alarm.
	/// </summary>
	/// <remarks>There is currently, for some reason, no way to read the comments
	/// from the data sets.</remarks>
    public class AlarmComment
    {
        /// <summary>
        /// Plain data holder, not a DBObject, so nothing in this class loads or saves it.
        /// </summary>
        public int alarmCommentID { get; set; }
        public DateTime CommentDateTime { get; set; }
        public string description { get; set; }
        public string operatorName { get; set; }
        public int trnHisID { get; set; }
    }
}
