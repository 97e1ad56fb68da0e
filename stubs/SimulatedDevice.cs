// Stand-in for the sensor cable and its flow sensor behind the maker's native driver DLL: one simulated
// device with the settings, EEPROM, registers and measurements that the driver functions and the SHDLC
// commands of SensorCableDllAdapter act on. Tests set the sensor's readings (Flow, Temperature, Pressure)
// and hardware faults (FailedChecks); every answer is derived from this state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Melmevan.SHDLC.SensorCable
{
    /// <summary>
    /// The settings of a device; SaveFactoryDefaults and FactoryReset copy them whole.
    /// </summary>
    public class SimulatedSettings
    {
        public byte Address;
        public int Baudrate = SimulatedDevice.DeliveryBaudrate;
        public bool Termination;
        public ushort ReplyDelay;
        public byte AccessLevel = 1;
        public byte SensorType;
        public byte MeasurementType;
        public bool Linearization = true;
        public byte DataType;
        public ushort ScaleFactor = 500;
        public ushort FlowUnit = 0x0845;
        public ushort Offset;
        public bool Averaging;
        public uint ExtendedBufferSize = 1000;

        public SimulatedSettings Copy()
        {
            return (SimulatedSettings)MemberwiseClone();
        }
    }

    public class SimulatedDevice
    {
        public const int DeliveryBaudrate = 115200;
        public static readonly int[] Baudrates = { 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600 };
        public const int DefaultInterval = 10;
        public const int BufferSize = 127;

        // SHDLC states of a reply; the driver functions return 0x500 plus the state.
        public const byte StateDataSize = 0x01;
        public const byte StateUnknownCommand = 0x02;
        public const byte StateParameterRange = 0x04;
        public const byte StateNoNewValue = 0x60;

        public short Flow;
        public short Temperature;
        public short Pressure;
        /// <summary> Faults the selftest finds: bit 0 EEPROM, 1 supply voltage, 2 I2C, 3 sensor supply. </summary>
        public ushort FailedChecks;

        public string ProductName = "Sensor Cable";
        public string ItemNumber = "";
        public uint SerialNumber;
        public SimulatedSettings Settings = new SimulatedSettings();
        public SimulatedSettings FactoryDefaults = new SimulatedSettings();
        public readonly ushort[] Eeprom = new ushort[0x3200];
        public readonly ushort[] Registers = new ushort[256];
        public byte[] Firmware = new byte[0];

        public bool ContinuousEnabled { get; private set; }
        public ushort Interval;
        public ushort Command;
        public ushort ParameterWord;
        public byte Resolution;
        public byte[] Parameter = new byte[0];
        public bool TotalizatorEnabled;
        public long Totalizator;

        internal object BroadcastReply;

        private byte _StoredAddress;
        private int _StoredBaudrate = DeliveryBaudrate;
        private byte _StoredAccessLevel = 1;
        private DateTime _NextSample;
        private short? _Last;
        private short[] _LastChannels;
        private short? _Single;
        private uint _Lost;
        private readonly List<short> _Buffer = new List<short>();
        private readonly List<short> _Extended = new List<short>();
        private readonly List<short> _Interlaced = new List<short>();
        private List<byte> _Update;
        private int _UpdateLength;

        public SimulatedDevice(byte aAddress)
        {
            Settings.Address = aAddress;
            _StoredAddress = aAddress;
        }

        private short Reading
        {
            get { return Settings.MeasurementType == 1 ? Temperature : Flow; }
        }

        /// <summary>
        /// Takes the samples that fall due since the last call, one every interval.
        /// </summary>
        internal void Advance()
        {
            // Samples are taken only when Advance is called, which then catches up on every
            // interval that has passed since the last call, all with the current readings. A real
            // device in continuous mode measures on its own clock, whether or not anything asks
            // for values.
            if (!ContinuousEnabled) return;
            DateTime now = DateTime.Now;
            while (_NextSample <= now)
            {
                _Last = Reading;
                _LastChannels = new short[] { Flow, Temperature, Pressure };
                Keep(_Buffer, new[] { Reading }, BufferSize);
                Keep(_Extended, new[] { Reading }, (int)Settings.ExtendedBufferSize);
                if (Keep(_Interlaced, _LastChannels, (int)Settings.ExtendedBufferSize)) _Lost++;
                if (TotalizatorEnabled) Totalizator += Reading;
                _NextSample = _NextSample.AddMilliseconds(Interval == 0 ? DefaultInterval : Interval);
            }
        }

        private static bool Keep(List<short> aList, short[] aValues, int aCapacity)
        {
            aList.AddRange(aValues);
            if (aList.Count <= aCapacity) return false;
            aList.RemoveRange(0, aValues.Length);
            return true;
        }

        private static short[] Take(List<short> aList, int aCount)
        {
            short[] values = aList.Take(aCount).ToArray();
            aList.RemoveRange(0, values.Length);
            return values;
        }

        internal uint Start(ushort aInterval)
        {
            Interval = aInterval;
            ContinuousEnabled = true;
            _NextSample = DateTime.Now;
            return 0;
        }

        internal uint Stop()
        {
            ContinuousEnabled = false;
            return 0;
        }

        internal uint StartSingle()
        {
            _Single = Reading;
            return 0;
        }

        internal (uint, short) TakeSingle()
        {
            short? value = _Single;
            _Single = null;
            return value.HasValue ? (0u, value.Value) : (Error(StateNoNewValue), (short)0);
        }

        internal (uint, short) TakeLast(bool aClear)
        {
            short? value = _Last;
            if (aClear) _Last = null;
            return value.HasValue ? (0u, value.Value) : (Error(StateNoNewValue), (short)0);
        }

        internal (uint, short[]) TakeLastChannels(bool aClear)
        {
            (uint, short) last = TakeLast(aClear);
            return (last.Item1, last.Item1 == 0 ? _LastChannels : null);
        }

        internal (uint, short[]) TakeBuffer(bool aExtended)
        {
            return (0u, Take(aExtended ? _Extended : _Buffer, BufferSize));
        }

        internal (uint, Tuple<short[], uint, ushort>) TakeInterlaced()
        {
            short[] values = Take(_Interlaced, BufferSize / 3 * 3);
            uint lost = _Lost;
            _Lost = 0;
            return (0u, Tuple.Create(values, lost, (ushort)_Interlaced.Count));
        }

        internal uint ClearBuffers()
        {
            _Buffer.Clear();
            _Extended.Clear();
            _Interlaced.Clear();
            return 0;
        }

        internal void Reset()
        {
            ContinuousEnabled = false;
            _Last = null;
            _Single = null;
            ClearBuffers();
            Settings.Address = _StoredAddress;
            Settings.Baudrate = _StoredBaudrate;
            Settings.AccessLevel = _StoredAccessLevel;
        }

        internal static uint Error(byte aState)
        {
            return 0x500u + aState;
        }

        internal (uint, T) Check<T>(ushort aEepromAddress, Func<T> aAction)
        {
            if (aEepromAddress >= Eeprom.Length) return (Error(StateParameterRange), default(T));
            return (0u, aAction());
        }

        /// <summary>
        /// Runs one SHDLC command and returns the reply's state.
        /// </summary>
        internal byte Execute(byte aCommand, byte[] aData, out byte[] aReply)
        {
            aReply = new byte[0];
            switch (aCommand)
            {
                case 0xD0: // device information: 1 product name, 2 item number, 3 serial number
                    if (aData.Length != 1) return StateDataSize;
                    string text = aData[0] == 1 ? ProductName : aData[0] == 2 ? ItemNumber : aData[0] == 3 ? SerialNumber.ToString() : null;
                    if (text == null) return StateParameterRange;
                    aReply = Encoding.ASCII.GetBytes(text);
                    return 0;
                case 0xD3: // reset
                    if (aData.Length != 0) return StateDataSize;
                    Reset();
                    return 0;
                case 0x92: // factory reset
                    Settings = FactoryDefaults.Copy();
                    Settings.Address = _StoredAddress = 0;
                    Settings.Baudrate = _StoredBaudrate = DeliveryBaudrate;
                    _StoredAccessLevel = Settings.AccessLevel;
                    Reset();
                    return 0;
                case 0x94: // save factory defaults
                    FactoryDefaults = Settings.Copy();
                    return 0;
                case 0x91: // baudrate: get, or set with 4 bytes and the non-volatile flag
                    if (aData.Length == 0)
                    {
                        aReply = BigEndian(Settings.Baudrate);
                        return 0;
                    }
                    if (aData.Length != 5) return StateDataSize;
                    int baudrate = (aData[0] << 24) | (aData[1] << 16) | (aData[2] << 8) | aData[3];
                    if (!Baudrates.Contains(baudrate)) return StateParameterRange;
                    Settings.Baudrate = baudrate;
                    if (aData[4] != 0) _StoredBaudrate = baudrate;
                    return 0;
                case 0x90: // address: type 0 current (volatile), 1 new (stored and used at once)
                    if (aData.Length == 0 || aData.Length > 2) return StateDataSize;
                    if (aData[0] > 1 || (aData.Length == 2 && aData[1] > 254)) return StateParameterRange;
                    if (aData.Length == 1)
                    {
                        aReply = new[] { aData[0] == 0 ? Settings.Address : _StoredAddress };
                        return 0;
                    }
                    Settings.Address = aData[1];
                    if (aData[0] == 1) _StoredAddress = aData[1];
                    return 0;
                case 0x93: // access level: get, or set with the volatile flag and an 8 byte key
                    if (aData.Length == 0)
                    {
                        aReply = new[] { Settings.AccessLevel, (byte)(Settings.AccessLevel != _StoredAccessLevel ? 1 : 0) };
                        return 0;
                    }
                    if (aData.Length != 10) return StateDataSize;
                    if (aData[0] < 1 || aData[0] > 2) return StateParameterRange;
                    Settings.AccessLevel = aData[0];
                    if (aData[1] == 0) _StoredAccessLevel = aData[0];
                    return 0;
                case 0xF0: // bootloader: start an update of the given length
                    if (aData.Length != 4) return StateDataSize;
                    _UpdateLength = (aData[0] << 24) | (aData[1] << 16) | (aData[2] << 8) | aData[3];
                    _Update = new List<byte>();
                    return 0;
                case 0xF1: // bootloader: one block at its offset
                    if (aData.Length < 4) return StateDataSize;
                    int offset = (aData[0] << 24) | (aData[1] << 16) | (aData[2] << 8) | aData[3];
                    if (_Update == null || offset != _Update.Count || offset + aData.Length - 4 > _UpdateLength) return StateParameterRange;
                    _Update.AddRange(aData.Skip(4));
                    return 0;
                case 0xF2: // bootloader: finish, keep the image and restart
                    if (_Update == null || _Update.Count != _UpdateLength) return StateParameterRange;
                    Firmware = _Update.ToArray();
                    _Update = null;
                    Reset();
                    return 0;
                default:
                    return StateUnknownCommand;
            }
        }

        private static byte[] BigEndian(int aValue)
        {
            return new[] { (byte)(aValue >> 24), (byte)(aValue >> 16), (byte)(aValue >> 8), (byte)aValue };
        }
    }

    /// <summary>
    /// The devices on each port name. A port seen for the first time holds one device in delivery
    /// state (address 0, 115200 baud); a test may add more.
    /// </summary>
    public static class SimulatedBus
    {
        private static readonly Dictionary<string, List<SimulatedDevice>> _Devices = new Dictionary<string, List<SimulatedDevice>>();

        public static List<SimulatedDevice> Devices(string aPortName)
        {
            lock (_Devices)
            {
                List<SimulatedDevice> devices;
                if (!_Devices.TryGetValue(aPortName, out devices))
                {
                    devices = new List<SimulatedDevice> { new SimulatedDevice(0) };
                    _Devices.Add(aPortName, devices);
                }
                return devices;
            }
        }
    }
}
