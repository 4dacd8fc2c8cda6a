using System;
using System.Linq;
using System.Security.Cryptography;

using SMS_API_SERVER;

namespace SMS
{
    /// <summary>
    /// Extension methods for the SMS API return codes.
    /// </summary>
    public static class SMSAPIReturnCodeExtensions
    {
        /// <summary>
        /// Returns the description of the specified API return code.
        /// </summary>
        /// <param name="returnCode">The return code to describe.</param>
        /// <returns>The description of the return code, or "Unknown".</returns>
        public static String ToString( this SMSAPIReturnCode returnCode )
        {
            switch ( returnCode )
            {
                case SMSAPIReturnCode.API_RETCODE_ERROR_CIM:                          return "Unable to connect to CIM";
                case SMSAPIReturnCode.API_RETCODE_ERROR_CONNECTING_TO_CIMS:           return "Error connecting to CIM(s)";
                case SMSAPIReturnCode.API_RETCODE_ERROR_CONTROLLER:                   return "Unable to establish communication channel with controller";
                case SMSAPIReturnCode.API_RETCODE_ERROR_DATA_NOT_SUCCESSFULLY_LOADED: return "Error loading required internal reference data";
                case SMSAPIReturnCode.API_RETCODE_ERROR_DB:                           return "Unable to connect to database or database connection does not exist";
                case SMSAPIReturnCode.API_RETCODE_ERROR_INVALID_PARAMETER:            return "Invalid Parameter";
                case SMSAPIReturnCode.API_RETCODE_ERROR_LICENSE_COUNT_EXCEEDED:       return "Authorized Client License Count exceeded";
                case SMSAPIReturnCode.API_RETCODE_ERROR_LICENSE_COUNT_NOT_RETRIEVED:  return "Unable To retrieve Authorized Client License Count from System Processor";
                case SMSAPIReturnCode.API_RETCODE_ERROR_LICENSE_INVALID:              return "SMS API not licensed for use";
                case SMSAPIReturnCode.API_RETCODE_ERROR_LOAD_LIBRARY:                 return "Library loading error";
                case SMSAPIReturnCode.API_RETCODE_ERROR_MEMORY_ALLOC:                 return "Error allocating memory";
                case SMSAPIReturnCode.API_RETCODE_ERROR_MEMORY_DEALLOC:               return "Error deallocating memory";
                case SMSAPIReturnCode.API_RETCODE_ERROR_MRO_EXECUTION:                return "Error executing Manual Override";
                case SMSAPIReturnCode.API_RETCODE_ERROR_NOT_CONNECTED:                return "A connection to the SMS API does not exist";
                case SMSAPIReturnCode.API_RETCODE_ERROR_SP_NOT_CONNECTED:             return "A connection to the System Processor does not exist";
                case SMSAPIReturnCode.API_RETCODE_ERROR_TIMEOUT_CONNECTION_SP:        return "Timeout waiting for connection to System Processor";
                case SMSAPIReturnCode.API_RETCODE_ERROR_TIMEOUT_LOGIN_SP:             return "Timeout attempting login to System Processor";
                case SMSAPIReturnCode.API_RETCODE_ERROR_UNKNOWN:                      return "An unknown error has occurred";
                case SMSAPIReturnCode.API_RETCODE_SUCCESS:                            return "Success";
            }

            return "Unknown";
        }
    }
}
