/*
 * Maps a transaction group row to a DBObject. The group is keyed by transactionCodeHi, the same hi
 * part each TransactionCode carries, and Initialize reads TransactionCodeHi and Caption from
 * SPDLL_GetTransactionGroups.
 */
using System.Data.SqlClient;

namespace SMS
{
    /// <summary>
    /// A group of transaction codes sharing one hi part (SPDLL_GetTransactionGroups: TransactionCodeHi, Caption).
    /// </summary>
    public class TransactionGroup : DBObject
    {
        public TransactionGroup(SMS_API api, SqlDataReader sqlDataReader = null)
            : base(api, sqlDataReader) { }

        public string caption { get; set; }
        public int transactionCodeHi { get; set; }

        internal override string GetDefaultLoadSQL()
        {
            return "exec SPDLL_GetTransactionGroups @aTransactionCodeHi = {0}";
        }

        internal override int GetUniqueID()
        {
            return transactionCodeHi;
        }

        internal override void Initialize(SqlDataReader sqlDataReader)
        {
            transactionCodeHi = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("TransactionCodeHi"));
            caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("Caption"));
        }

        internal override void SetUniqueID(int uniqueID)
        {
            transactionCodeHi = uniqueID;
        }
    }
}
