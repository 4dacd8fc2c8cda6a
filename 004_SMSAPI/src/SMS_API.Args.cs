/*
 * Defines the small argument types that SMS_API hands to its event handlers, and
 * DatabaseChangeTables, which turns the server's uint table mask into a sequence of single-bit
 * DatabaseChangeTable values.
 */
using System.Collections;
using System.Collections.Generic;

namespace SMS
{
    /// <summary>
    /// The tables named by a database change notice, one DatabaseChangeTable per bit of the server's mask.
    /// </summary>
    public class DatabaseChangeTables : IEnumerable<DatabaseChangeTables.DatabaseChangeTable>
    {
        /// <summary>
        /// A table whose change is announced through SMS_API.SendDatabaseChange; the server's ADownloadTable bit.
        /// </summary>
        [System.Flags]
        public enum DatabaseChangeTable : uint
        {
            /// <summary>
            /// Each member is one bit, so a single mask can name both tables.
            /// </summary>
            Device = 1,
            SecDevices = 2
        }

        private readonly uint _tables;

        public DatabaseChangeTables(uint tables)
        {
            _tables = tables;
        }

        /// <summary>
        /// Tests bits 0 to 31 from low to high and yields each set bit on its own. For example,
        /// mask 3 yields Device then SecDevices, a set bit with no named member is still yielded as
        /// a cast value, and mask 0 yields nothing.
        /// </summary>
        public IEnumerator<DatabaseChangeTable> GetEnumerator()
        {
            for (int bit = 0; bit < 32; bit++)
            {
                if ((_tables & (1u << bit)) != 0)
                    yield return (DatabaseChangeTable)(1u << bit);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConnectionChangeArgs
    {
        public bool ConnectedToSP { get; set; }
        public bool ConnectedToDB { get; set; }
    }

    public class ExceptionArgs
    {
        public string ExceptionMessage { get; set; }
    }

    public class AlarmAcknowledgementArgs
    {
        public int trnHisID { get; set; }
        public string acknowledgerName { get; set; }
    }

    public class MROCompleteArgs
    {
        public int trnHisID { get; set; }
        public SMSAPIReturnCode returnCode { get; set; }
    }

    public class TransactionArgs
    {
        public Transaction transaction { get; set; }
    }
}
