/*
 * Keeps the connection settings, the open ShdlcConnection and the SensorCableDevice built on it,
 * and sends the notifier events around opening and closing. Connect opens the port and builds the
 * device by reflection. Only after both succeed does it store connection, device and settings.
 * Disconnect announces first and closes afterwards. Discover probes baudrates and addresses on a
 * temporary port, then calls Connect with the settings that got an answer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Melmevan.SHDLC;
using Melmevan.SHDLC.SensorCable;

namespace SensorCable_GuiComponents
{
    /// <summary>
    /// Opens the connection to the sensor cable and holds the device object on it. Connect and
    /// Disconnect tell the application through the event notifier.
    /// </summary>
    public class DeviceConnector
    {
        private readonly AppEventNotifier _AppEventNotifier;
        private ConnectionSettings _Settings;
        private ShdlcConnection _Connection;
        private SensorCableDevice _Device;

        public DeviceConnector(AppEventNotifier aAppEventNotifier, ConnectionSettings aSettings)
        {
            _AppEventNotifier = aAppEventNotifier;
            _Settings = aSettings;
        }

        public bool Connected
        {
            // A failed Connect leaves this unchanged, because the connection is stored only after
            // the device is created.
            get { return _Connection != null; }
        }

        public SensorCableDevice Device
        {
            get { return _Device; }
        }

        /// <summary>
        /// The baudrates of the PC side.
        /// </summary>
        public List<int> PortBaudrates
        {
            // Returns a new list on each call, so callers can't change the set. Discover tries the
            // rates in this order, slowest first.
            get { return new List<int> { 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600 }; }
        }

        /// <summary>
        /// Setting it changes the speed of the open port.
        /// </summary>
        public int PortBaudrate
        {
            get { return _Settings.Baudrate; }
            set
            {
                // Throws NullReferenceException when not connected. The port is changed first, so
                // the setting is saved only if that succeeds; the device's own baudrate is not
                // touched.
                _Connection.Baudrate = value;
                _Settings.Baudrate = value;
            }
        }

        /// <summary>
        /// Setting it moves the device object to the new address.
        /// </summary>
        public int DeviceAddress
        {
            get { return _Settings.DeviceAddress; }
            set
            {
                _Settings.DeviceAddress = value;
                // Only rebuilds the device object for the new address on the open connection; the
                // setter sends no address command of its own.
                if (Connected) _Device = CreateDevice(_Connection, _Settings);
            }
        }

        public ConnectionSettings GetCurrentConnectionSettings()
        {
            return _Settings;
        }

        public void Connect()
        {
            Connect(_Settings, true);
        }

        /// <summary>
        /// Opens the port and the device with the given settings; ConnectionOpened and
        /// DeviceConnected are sent only when aSendEvents is true.
        /// </summary>
        public void Connect(ConnectionSettings aSettings, bool aSendEvents)
        {
            ShdlcConnection connection = new ShdlcConnection(aSettings.ComPort, aSettings.Baudrate, aSettings.EchoOn);
            try
            {
                // On failure the new port is closed and the exception rethrown, leaving
                // _Connection, _Device and _Settings as they were.
                _Device = CreateDevice(connection, aSettings);
            }
            catch
            {
                connection.Close();
                throw;
            }
            _Connection = connection;
            _Settings = aSettings;
            if (aSendEvents)
            {
                _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.ConnectionOpened);
                _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceConnected);
            }
        }

        public void Disconnect()
        {
            // These are sent before closing, even when not connected, so subscribers can still
            // reach the device. If a handler throws, the port stays open.
            _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.DeviceWillDisconnect);
            _AppEventNotifier.SendEvent(AppEventNotifier.AppEventType.ConnectionWillClose);
            if (_Connection != null)
            {
                _Connection.Close();
                _Connection = null;
                _Device = null;
            }
        }

        /// <summary>
        /// Tries every PC baudrate with the addresses 0 to 254 until a device answers, then connects
        /// to it.
        /// </summary>
        public void Discover()
        {
            ConnectionSettings settings = _Settings;
            ShdlcConnection connection = new ShdlcConnection(settings.ComPort, PortBaudrates[0], settings.EchoOn);
            bool found = false;
            try
            {
                // Each probe is GetBaudrate with a 500 ms timeout on addresses 0 to 254, so the
                // worst case is 8 × 255 = 2040 probes. Only ShdlcException counts as no device
                // here; any other exception ends the scan.
                foreach (int baudrate in PortBaudrates)
                {
                    connection.Baudrate = baudrate;
                    for (int address = 0; address <= 254 && !found; address++)
                    {
                        try
                        {
                            new ShdlcDevice(connection, address).GetBaudrate();
                            settings.Baudrate = baudrate;
                            settings.DeviceAddress = address;
                            found = true;
                        }
                        catch (ShdlcException)
                        {
                        }
                    }
                    if (found) break;
                }
            }
            finally
            {
                connection.Close();
            }
            if (!found) throw new Exception("No Sensor Cable device answers on " + settings.ComPort + ".");
            Connect(settings, true);
        }

        public void Transceive(int aTimeoutMs, byte aCommand, byte[] aData, out byte aState, out byte[] aRxData)
        {
            _Connection.Transceive((byte)DeviceAddress, aCommand, aData, aTimeoutMs, out aState, out aRxData);
        }

        private static SensorCableDevice CreateDevice(ShdlcConnection aConnection, ConnectionSettings aSettings)
        {
            try
            {
                // Activator picks the constructor that takes the connection and the address, on
                // TypeOfDevice or on SensorCableAtlas when that is null. A type that isn't a
                // SensorCableDevice fails the cast with InvalidCastException.
                return (SensorCableDevice)Activator.CreateInstance(aSettings.TypeOfDevice ?? typeof(SensorCableAtlas), aConnection, aSettings.DeviceAddress);
            }
            catch (TargetInvocationException ex)
            {
                // Constructor exceptions arrive wrapped in TargetInvocationException; rethrowing
                // the inner one lets callers catch ShdlcException directly.
                throw ex.InnerException;
            }
        }
    }
}
