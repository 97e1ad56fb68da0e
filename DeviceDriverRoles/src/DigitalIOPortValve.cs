/*
 * Drives a valve through one bit of a digital I/O device. The constructor registers that bit as a
 * one-bit output port. Open and Close then write 1 or 0 depending on whether the valve is active
 * high, and driver state and error come from the wrapped device.
 */
using System;
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public class DigitalIOPortValve : IValve, IDeviceRole
    {
        private IDigitalIOPorts _ioPorts;
        private readonly Int16 _portNr;
        private readonly bool _activeHigh;

        public DigitalIOPortValve(IDigitalIOPorts ioPorts, Int16 portNr, bool activeHigh)
        {
            _ioPorts = ioPorts;
            _portNr = portNr;
            _activeHigh = activeHigh;

            _ioPorts.CreateOutputPort(portNr, portNr);
        }

        public void Open()
        {
            _ioPorts.WriteIOPort(_portNr, _activeHigh ? 1 : 0);
        }

        public void Close()
        {
            // Mirror of Open: an active-high valve gets 0 here, and an active-low valve gets 1.
            _ioPorts.WriteIOPort(_portNr, _activeHigh ? 0 : 1);
        }

        public void Dispose()
        {
            // Drops only the reference; Open, Close and the state getters all need the device, so
            // they must run before this.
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

        public  string GetDeviceID()
        {
            return "DigitalIOPortValve";
        }

        public  DevDriverState GetDriverState()
        {
            return _ioPorts.GetDriverState();
        }

        public  Exception GetError()
        {
            return _ioPorts.GetError();
        }
    }
}
