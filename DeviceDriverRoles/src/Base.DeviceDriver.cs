/*
 * Base class for device drivers that keeps the driver state and the last error behind one lock,
 * and builds a device ID and log messages from overridable parts. Subclasses set CurDriverState
 * and ErrorException, and callers read them through GetDriverState and GetError. GetDeviceID joins
 * the machine name, physical connection, address and device info with colons. Log puts that ID in
 * front of each message before raising DevLogEvent.
 */
using System;
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public abstract class BaseDeviceDriverRoleImplementor :  IDeviceRole, IDisposable
    {

        /// <summary>
        /// Shared by CurDriverState and ErrorException; each accessor holds it for one read or
        /// write only, so state and error are not updated together as a unit.
        /// </summary>
        private readonly object _LockObject = new object();

        private DevDriverState _CurDriverState;
        private Exception _ErrorException;


        protected DevDriverState CurDriverState 
        {
            get
            {
                    lock (_LockObject)
                    {
                        return _CurDriverState;
                    }
            }
            set
            {
                lock (_LockObject)
                {
                    _CurDriverState = value;
                }
            
            }
        }

        protected Exception ErrorException 
        { 
            get
            {
                lock (_LockObject)
                {
                    return _ErrorException;
                }
            }
            set
            {
                lock (_LockObject)
                {
                    _ErrorException = value;
                }
            }
        }


        public virtual string GetDeviceID()
        {
            // With the defaults on a machine named LAB1 this yields "LAB1:::"; if a subclass makes
            // GetPhysicalConnection return "COM3", the result is "LAB1:COM3::".
            return string.Format("{0}:{1}:{2}:{3}", GetMachineID(), GetPhysicalConnection(), GetAddressInfo(), GetDeviceInfo());
        }

        public DevDriverState GetDriverState()
        {
            return CurDriverState;
        }

        public Exception GetError()
        {
            return ErrorException;
        }



        public event DevLogEventDelegate DevLogEvent;

        protected virtual string GetMachineID()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// These three return empty strings unless a subclass overrides them to fill their segments
        /// of the device ID.
        /// </summary>
        protected virtual string GetPhysicalConnection() { return string.Empty; }

        protected virtual string GetDeviceInfo() { return string.Empty; }

        protected virtual string GetAddressInfo() { return string.Empty; }

     
        /// <summary>
        /// Nothing is built or sent when no handler is attached. The event field is read once, so
        /// a handler removed on another thread cannot raise a null reference.
        /// </summary>
        protected void Log(string aLogMessage)
        {
            DevLogEventDelegate handler = DevLogEvent;
            if (handler != null)
            {
                handler(this, new DevLogEventArgs(GetDeviceID() + " " + aLogMessage));
            }
        }


        /// <summary>
        /// Each concrete driver must supply its own release of resources.
        /// </summary>
        public abstract void Dispose();
    }
}
