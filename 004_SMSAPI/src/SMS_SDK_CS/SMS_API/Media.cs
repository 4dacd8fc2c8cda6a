/*
 * Declares VideoServer and VideoCamera, plain property holders with no database loading or
 * behavior of their own.
 */
namespace SMS {
	/// <summary>
	/// VideoServer object
	/// </summary>
    public class VideoServer
    {
		public string Description { get; set; }
		public int ModelID { get; set; }
		public string NetworkAddress { get; set; } 
		public string VideoServerModel { get; set; }
	};

	/// <summary>
	/// VideoCamera object
	/// </summary>
    public class VideoCamera
    {
        public int cameraNumber { get; set; }
        public int cameraPosition { get; set; }
		
		/// <summary>
		/// Several camera settings are kept both as an ID and as text, such as timezone with
		/// timezoneID and holidaySet with holidaySetID, and nothing here keeps each pair in step.
		/// </summary>
		public int controlID { get; set; }

		public string controlCaption { get; set; }
		public string controlDescription { get; set; }
		public int deviceID { get; set; }
		public string holidaySet { get; set; }
		public int holidaySetID { get; set; }
		public string networkAddress { get; set; }
		public string selectedTransactions { get; set; }
		public int selectedTransactionsSum { get; set; }
		public string timezone { get; set; }
		public int timezoneID { get; set; }
		public int transactionCodeHi { get; set; }
		public string transactionGroup { get; set; }
		public int videoPostEvent { get; set; }
		public int videoPreEvent { get; set; } 
		public int videoServerModelID { get; set; }
    }
}
