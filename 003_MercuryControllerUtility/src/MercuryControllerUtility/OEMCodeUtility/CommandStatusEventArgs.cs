using System;

namespace OEMCodeUtility
{
    public class CommandStatusEventArgs : EventArgs
    {
        private readonly int _tag;
        private readonly int _status;

        public CommandStatusEventArgs(int tag, int status)
        {
            _tag = tag;
            _status = status;
        }

        /// <summary>Command tag (sequence number) the driver gave the command.</summary>
        public int Tag { get { return _tag; } }

        /// <summary>SCPDLL.SEQ_STS_OK, SEQ_STS_NAK or another (discarded).</summary>
        public int Status { get { return _status; } }
    }
}
