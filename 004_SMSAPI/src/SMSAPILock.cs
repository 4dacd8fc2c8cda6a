using System;

namespace SMS
{
    /// <summary>
    /// Static class used to ensure only one loaded
    /// instance of the SMS API each application launch context.
    /// </summary>
    internal static class SMSAPILock
    {
        static SMSAPILock()
        {
            SMSAPILock.InstanceExists = false;
        }

        /// <summary>
        /// SMS_API's constructor sets this and its Dispose clears it.
        /// </summary>
        public static Boolean InstanceExists;
    }
}
