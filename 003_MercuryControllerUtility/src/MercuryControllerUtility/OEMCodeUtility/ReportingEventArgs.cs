/*
 * Event data carrying either a flag or a long value, chosen by constructor.
 */
using System;

namespace OEMCodeUtility
{
    public class ReportingEventArgs : EventArgs
    {
        private readonly bool _value;
        private readonly long _lValue;

        /// <summary>
        /// Each constructor sets one field; the other keeps its default, false or 0.
        /// </summary>
        public ReportingEventArgs(Boolean value)
        {
            _value = value;
        }

        public ReportingEventArgs(long value)
        {
            _lValue = value;
        }

        public bool Value { get { return _value; } }

        public long lValue { get { return _lValue; } }
    }
}
