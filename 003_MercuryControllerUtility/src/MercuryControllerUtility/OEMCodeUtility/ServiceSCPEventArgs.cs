/*
 * Holds the data for ServiceSCP's text events: a message and, through the second constructor, a
 * controller time. The one-argument constructor leaves Time null, and Form1.AddMessage then uses
 * the local time.
 */
using System;

namespace OEMCodeUtility
{
    public class ServiceSCPEventArgs : EventArgs
    {
        private readonly string _time;
        private readonly string _message;

        public ServiceSCPEventArgs(string message)
        {
            _message = message;
        }

        public ServiceSCPEventArgs(string time, string message)
        {
            _time = time;
            _message = message;
        }

        /// <summary>Controller time "MM/dd HH:mm:ss", or null when the message carries none.</summary>
        public string Time { get { return _time; } }

        public string Message { get { return _message; } }
    }
}
