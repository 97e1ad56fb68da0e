/*
 * Defines the log event signature and its argument, which carries one message string fixed at
 * construction. The driver base raises it with the device ID placed before the message.
 */
using System;
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public delegate void DevLogEventDelegate(object sender, DevLogEventArgs e);

    public class DevLogEventArgs : EventArgs
    {
        private readonly string _LogMessage;
        public string LogMessage
        {
            get { return _LogMessage; }
        }

        public DevLogEventArgs(string aLogMessage)
        {
            _LogMessage = aLogMessage;
        }
    }
}
