using System;
using System.IO.Ports;

namespace SensorCable_GuiComponents
{
    /// <summary>
    /// This is a Property class which is used by the FormConnection to
    /// store some connection settings in it.
    /// At the beginning it gets loaded from the default settings of the Settings
    /// class, but when the FormConnection gets closed, the connection
    /// settings will be applied and stored to the property.
    /// </summary>
    public struct ConnectionSettings
    {
        /// <summary>
        /// the comport string e.g. COM5
        /// </summary>
        public string ComPort;
        /// <summary>
        /// the baudrate e.g. 921600
        /// </summary>
        public int Baudrate;
        /// <summary>
        /// if on, echo mode is turned on
        /// </summary>
        public bool EchoOn;
        /// <summary>
        /// current device address for the connection
        /// </summary>
        public int DeviceAddress;
        /// <summary>
        /// the Type of the device (SPS30, SEK)
        /// </summary>
        public Type TypeOfDevice;
    }
}
