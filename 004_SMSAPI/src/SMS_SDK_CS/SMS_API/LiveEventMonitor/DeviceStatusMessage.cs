namespace SMS
{
    /// <summary>
    /// A message received from the server when a device's status changes.
    /// </summary>
    /// 
    /// <remarks>Security Essentials devices currently only include input ports and readers, and therefore the only messages you should expect to receive are
    /// ReaderStatusMessage or ContactStatusMessage.
    /// </remarks>
    /// 
    /// <seealso cref="IUTDevice.statusBitmap"/>
    /// <seealso cref="SMS_API.DeviceStatusNotificationCallback"/>
    /// <seealso cref="IUTDevice.type"/>
    public class DeviceStatusMessage
    {
        /// <summary>
        /// statusBitmap is printed in decimal, so a bitmap with bits 0 and 4 set (0x11) shows as
        /// 17.
        /// </summary>
        public string debugString
        {
            get
            {
                return "Device status message: DeviceID " + deviceID + " with raw data " + statusBitmap;
            }
        }
        public int deviceID { get; set; }
        /// <summary>
        /// The raw status value. The subclasses keep their typed fields beside it, not in place of
        /// it.
        /// </summary>
        public uint statusBitmap { get; set; }
        public StatusRequestType type { get; set; }
    }

    /// <summary>
    /// A message about a contact
    /// </summary>
    /// <remarks>Note: ContactStatusMessage is received when a device's status changes. It is put in an IUTDevice object's SPMessage with the IUTDevice's type set to SPMT_DEVICE_STATUS_CHANGE.
    /// 
    /// Shunt reporting and shunt triggers are documented in the ShuntStatusMessage class. A Shunt reporting status (ShuntStatusMessage) affects whether the event is reported to the SDK.
    /// A Shunt triggers status (ShuntStatusMessage) affects whether the event triggers an alarm, if the event is normally an alarm event.
    /// 
    /// Shunt reporting and trigger messages are received via ContactStatusMessage.faultReportingShuntStatus and triggersShuntStatus.
    /// 
    /// You should use the eContactStatusType to determine the "Shunt On" and "Shunt Off" status for reporting.</remarks>
    public class ContactStatusMessage : DeviceStatusMessage
    {
        /// <summary>
        /// Created up front so the getters never return null. The fields are internal so code in
        /// this assembly can fill them, while outside callers can only read them through the
        /// properties.
        /// </summary>
        internal ShuntStatusMessage fFaultReportingShuntStatus = new ShuntStatusMessage();
        internal ShuntStatusMessage fFaultTriggersShuntStatus = new ShuntStatusMessage();
        /// <summary>
        /// Holds the enum's zero value until code in this assembly sets it.
        /// </summary>
        internal ContactStatusType fStatus;
        internal ShuntStatusMessage fReportingShuntStatus = new ShuntStatusMessage();
        internal ShuntStatusMessage fTriggersShuntStatus = new ShuntStatusMessage();

        public ShuntStatusMessage faultReportingShuntStatus
        {
            get
            {
                return fFaultReportingShuntStatus;
            }
        }
        public ShuntStatusMessage faultTriggersShuntStatus
        {
            get
            {
                return fFaultTriggersShuntStatus;
            }
        }
        public ContactStatusType status
        {
            get
            {
                return fStatus;
            }
        }
        public ShuntStatusMessage reportingShuntStatus
        {
            get
            {
                return fReportingShuntStatus;
            }
        }
        public ShuntStatusMessage triggersShuntStatus
        {
            get
            {
                return fTriggersShuntStatus;
            }
        }
    }

    /// <summary>
    /// A message about a reader
    /// </summary>
    /// <remarks>ReaderStatusMessage is received when a device's status changes. It is put in an IUTDevice object's SPMessage with the IUTDevice's type set to SPMT_DEVICE_STATUS_CHANGE.
    /// 
    /// Shunt reporting and shunt triggers are documented in the ShuntStatusMessage class. A Shunt reporting status (ShuntStatusMessage) affects whether the event is reported to the SDK.
    /// A Shunt triggers status (ShuntStatusMessage) affects whether the event triggers an alarm, if the event is normally an alarm event.
    /// 
    /// Shunt reporting and trigger messages are received via ReaderStatusMessage.reportingShuntStatus and triggersShuntStatus.</remarks>
    public class ReaderStatusMessage : DeviceStatusMessage
    {
        /// <summary>
        /// Both fields default to false, so an unfilled message reads as not communicating with the
        /// keypad disabled.
        /// </summary>
        internal bool fCommunicating;
        internal bool fKeypadEnabled;
        /// <summary>
        /// A reader carries only the reporting and trigger shunt statuses. The fault pair exists
        /// only on ContactStatusMessage.
        /// </summary>
        internal ShuntStatusMessage fReportingShuntStatus = new ShuntStatusMessage();
        internal ShuntStatusMessage fTriggersShuntStatus = new ShuntStatusMessage();

        /// <summary>
        /// Whether the reader is communicating with the panel or not
        /// </summary>
        /// <remarks>If not communicating, the panel may not receive or respond to requests.</remarks>
        public bool communicating
        {
            get
            {
                return fCommunicating;
            }
        }
        public bool keypadEnabled
        {
            get
            {
                return fKeypadEnabled;
            }
        }

        /// <summary>
        /// A ShuntStatusMessage for the reader
        /// </summary>
        public ShuntStatusMessage reportingShuntStatus
        {
            get
            {
                return fReportingShuntStatus;
            }
        }
        public ShuntStatusMessage triggersShuntStatus
        {
            get
            {
                return fTriggersShuntStatus;
            }
        }
    }

    /// <summary>
    /// A message about a relay (i.e., an ouput port).
    /// </summary>
    /// <remarks>Note: RelayStatusMessage is received when a device's status changes. It is put in an IUTDevice object's SPMessage with the IUTDevice's type set to SPMT_DEVICE_STATUS_CHANGE.
    /// 
    /// Shunt reporting and shunt triggers are documented in the ShuntStatusMessage class. A Shunt reporting status (ShuntStatusMessage) affects whether the event is reported to the SDK.
    /// A Shunt triggers status (ShuntStatusMessage) affects whether the event triggers an alarm, if the event is normally an alarm event.
    /// 
    /// Shunt reporting and trigger messages are received via RelayStatusMessage.reportingShuntStatus and triggersShuntStatus.
    /// </remarks>
    public class RelayStatusMessage : DeviceStatusMessage
    {
        /// <summary>
        /// All three start at their enum zero values until they are set inside this assembly.
        /// </summary>
        internal RelayStatusType fStatus;
        internal StatusDuration fStatusDuration;
        internal StatusReason fStatusReason;
        internal ShuntStatusMessage fReportingShuntStatus = new ShuntStatusMessage();
        internal ShuntStatusMessage fTriggersShuntStatus = new ShuntStatusMessage();

        public RelayStatusType status
        {
            get
            {
                return fStatus;
            }
        }

        /// <summary>
        ///  Whether the relay is in a 24 hour state or not.
        /// </summary>
        /// <remarks>Note: unused flag with no current implementation.</remarks>
        public StatusDuration statusDuration
        {
            get
            {
                return fStatusDuration;
            }
        }
        public StatusReason statusReason
        {
            get
            {
                return fStatusReason;
            }
        }

        /// <summary>
        /// A ShuntStatusMessage for the relay
        /// </summary>
        public ShuntStatusMessage reportingShuntStatus
        {
            get
            {
                return fReportingShuntStatus;
            }
        }
        public ShuntStatusMessage triggersShuntStatus
        {
            get
            {
                return fTriggersShuntStatus;
            }
        }
    }
}
