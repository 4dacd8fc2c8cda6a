namespace SMS {
	/// <summary>
	/// An AlarmInstructions classes. We can look at it in class SMS::Alarm.
	/// </summary>
    public class AlarmInstruction
    {
        /// <summary>
        /// Plain data holder. alarmCriteriaID ties it to an AlarmCriteria.
        /// </summary>
        public int alarmCriteriaID { get; set; }
        public int alarmInstructionID { get; set; }
        public string description { get; set; }
    }
}
