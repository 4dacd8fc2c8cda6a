namespace SMS
{
    /// <summary>
    /// The shunt status of a device's reporting or alarm triggering (see ContactStatusMessage, ReaderStatusMessage, RelayStatusMessage).
    /// </summary>
    public class ShuntStatusMessage
    {
        public ShuntStatusType status { get; internal set; }
    }
}
