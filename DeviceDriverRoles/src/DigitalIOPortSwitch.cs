/*
 * Wraps a single bit of a digital I/O device as a readable switch. The constructor registers that
 * bit as a one-bit input port, after which Input reads it. Driver state and error are passed
 * through from the wrapped device.
 */
using System;
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public class DigitalIOPortSwitch : IDeviceRole, IDigitalIn
    {
        private IDigitalIOPorts _ioPorts;
        private readonly Int16 _portNr;

        public DigitalIOPortSwitch(IDigitalIOPorts ioPorts, Int16 portNr)
        {
            _ioPorts = ioPorts;
            _portNr = portNr;

            _ioPorts.CreateInputPort(portNr, portNr);
        }

        public void Dispose()
        {
            // Only clears the reference; Input, GetDriverState and GetError all dereference it, so
            // they must be called before Dispose.
            _ioPorts = null;
        }

        public event DevLogEventDelegate DevLogEvent;

        protected void Log(string message)
        {
            DevLogEventDelegate handler = DevLogEvent;
            if (handler != null)
            {
                handler(this, new DevLogEventArgs(GetDeviceID() + ": " + message));
            }
        }

        public string GetDeviceID()
        {
            return "DigitalIOPortSwitch";
        }

        public DevDriverState GetDriverState()
        {
            return _ioPorts.GetDriverState();
        }

        public Exception GetError()
        {
            return _ioPorts.GetError();
        }

        public ePinState Input
        {
            get
            {
                return GetIoSwitchLevel();
            }
        }

        private ePinState GetIoSwitchLevel()
        {
            // The level is inverted against the raw value. A port reading of 0 gives High, and any
            // nonzero reading, such as 1, gives Low.
            return _ioPorts.ReadIOPort(_portNr) == 0L ? ePinState.High : ePinState.Low;
        }
    }
}
