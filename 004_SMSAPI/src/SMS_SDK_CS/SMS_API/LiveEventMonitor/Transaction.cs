/*
 * Represents one transaction history entry and builds it from a single wide reader row. Initialize
 * reads the transaction fields itself and creates a TransactionCode, an Area, a controller Device,
 * a device Device, a Cardholder and a workstation Device from that same row, each reading its own
 * columns. Alarm derives from this class, calls this Initialize first and then changes
 * SPMessageType, so the value set here acts as a default that subclasses can replace.
 */
using System;
using System.Data.SqlClient;

namespace SMS
{
    /// <summary>
    /// A transaction or alarm.
    /// </summary>
    /// 
    public class Transaction : DBObject
    {
        public Transaction(SMS_API api, SqlDataReader sqlDataReader = null)
            : base(api, sqlDataReader) { }

        public Area area { get; set; }
        public Cardholder cardholder { get; set; }
        public int cardReadData { get; set; }
        public Device controller { get; set; }
        public override string debugString
        {
            get
            {
                // Dereferences transactionCode, area, device and cardholder, so Initialize must
                // have run, or those properties must have been set, before this is read.
                return "Transaction: " + trnHisID + " (" + transactionDateTime.ToString() + ", " + transactionCode.debugString + ", " + area.debugString + ", " + device.debugString + ", " + cardholder.debugString + ")";
            }
        }
        public Device device { get; set; }
        public string encodedID { get; set; }
        public int floorNumber { get; set; }
        public int issueCode { get; set; }
        public int keyboardData { get; set; }
        public string operatorName { get; set; }
        /// <summary>
        /// The type of message received from a Security Point Server.
        /// </summary>
        /// 
        /// <remarks>If you receive transactions via SMS_API.LoadTransactionsWithID(), SMS_API.LoadTransactionsWithDBQuery() or other variants of those calls,
        /// the messages returned will either be of the SPMT_TRANSACTION or SPMT_ALARM_TRANSACTION, depending on how they were queried.
        /// 
        /// If you add an SMS_DataEventHandler to SMS_API.NewTransactions, you will receive messages of the any variant of this enum type, as well as SPMT_DEVICE_STATUS_CHANGE.</remarks>
        public SPMessageType SPMessageType { get; set; }
        public TransactionCode transactionCode { get; set; }
        public DateTime transactionDateTime { get; set; }
        public int trnHisID { get; set; }
        public Device workstation { get; set; }
        /// <summary>
        /// A public field rather than a property; it holds the cardholder name as stored on the
        /// row, separate from the Cardholder object.
        /// </summary>
        public string originalCardholderName;


        internal override string GetDefaultLoadSQL()
        {
            return "exec SPDLL_GetOneTransaction @aTrnHisID = {0}";
        }

        internal override int GetUniqueID()
        {
            return trnHisID;
        }

        internal override void Initialize(SqlDataReader sqlDataReader)
        {
            // Set before any column is read, so a subclass that calls this base first can
            // overwrite it afterwards.
            SPMessageType = SPMessageType.SPMT_TRANSACTION;
            trnHisID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("TrnHisID"));

            transactionCode = new TransactionCode(API, null);
            transactionCode.InitializeFromTransaction(sqlDataReader);

            area = new Area(API, null);
            area.InitializeFromTransaction(sqlDataReader);

            // controller, device and workstation are three separate Device instances, filled by
            // different initializers from differently prefixed columns of this row.
            controller = new Device(API, null);
            controller.InitializeAsController(sqlDataReader);

            device = new Device(API, null);
            device.InitializeFromTransaction(sqlDataReader);
            
            originalCardholderName = sqlDataReader.GetString(sqlDataReader.GetOrdinal("OriginalCardholderName"));
            // Unlike the other sub-objects, the cardholder gets the reader through its constructor
            // rather than through a separate initializer call.
            cardholder = new Cardholder(API, sqlDataReader);
            
            issueCode = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("IssueCode"));
            cardReadData = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("CardReadData"));
            keyboardData = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("KeyboardData"));
            floorNumber = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("FloorNumber"));
            
            workstation = new Device(API, null);
            workstation.InitializeAsWorkstation(sqlDataReader);

            encodedID = sqlDataReader.GetString(sqlDataReader.GetOrdinal("EncodedID"));
            transactionDateTime = sqlDataReader.GetDateTime(sqlDataReader.GetOrdinal("TransactionDateTime"));
        }

        internal override void SetUniqueID(int uniqueID)
        {
            trnHisID = uniqueID;
        }
    }
}
