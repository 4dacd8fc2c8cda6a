/*
 * Carries one controller communication change to CommStatusChanged handlers: the status, an error
 * code and the SCP number, all fixed at construction and exposed through read-only getters.
 */
using System;

namespace OEMCodeUtility
{
    public class CommStatusEventArgs : EventArgs
    {
        private readonly int _status;
        private readonly int _errorCode;
        private readonly int _scpId;

        public CommStatusEventArgs(int status, int errorCode, int scpId)
        {
            _status = status;
            _errorCode = errorCode;
            _scpId = scpId;
        }

        /// <summary>SCPDLL.COMM_ONLINE or SCPDLL.COMM_OFFLINE.</summary>
        public int Status { get { return _status; } }

        public int ErrorCode { get { return _errorCode; } }

        public int ScpId { get { return _scpId; } }
    }
}
