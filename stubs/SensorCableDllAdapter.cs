// Stand-in for the maker's native sensor-cable driver DLL, which cannot be had: the port functions and
// every driver function that the project calls, each returning 0 for success or an error code
// (0x401 no reply, 0x402 unknown port handle, 0x500 plus the device's SHDLC state). A command reaches a
// simulated device (SimulatedDevice) only when the port's baudrate and the address are the device's.
// Mode 0 addresses one device, mode 1 broadcasts to every device on the port, mode 2 fetches one
// device's reply to the last broadcast.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Melmevan.SHDLC.SensorCable
{
    public static class SensorCableDllAdapter
    {
        public const uint NoReply = 0x401;
        public const uint UnknownPort = 0x402;

        private class Port
        {
            public List<SimulatedDevice> Devices;
            public int Baudrate;
        }

        private static readonly Dictionary<int, Port> _Ports = new Dictionary<int, Port>();
        private static int _NextHandle = 1;

        #region port
        public static uint OpenPort(string aPortName, int aBaudrate, bool aEchoOn, out int aHandle)
        {
            lock (_Ports)
            {
                aHandle = _NextHandle++;
                _Ports.Add(aHandle, new Port { Devices = SimulatedBus.Devices(aPortName), Baudrate = aBaudrate });
                return 0;
            }
        }

        public static uint ClosePort(int aHandle)
        {
            lock (_Ports)
            {
                return _Ports.Remove(aHandle) ? 0 : UnknownPort;
            }
        }

        public static uint SetPortBaudrate(int aHandle, int aBaudrate)
        {
            Port port;
            if (!_Ports.TryGetValue(aHandle, out port)) return UnknownPort;
            port.Baudrate = aBaudrate;
            return 0;
        }

        public static uint Transceive(int aHandle, byte aAddress, byte aCommand, byte[] aTxData, int aTimeoutMs, out byte aState, out byte[] aRxData)
        {
            (byte, byte[]) reply;
            uint result = Run(aHandle, 0, aAddress, d =>
            {
                byte[] rx;
                byte state = d.Execute(aCommand, aTxData, out rx);
                return (0u, (state, rx));
            }, out reply);
            aState = reply.Item1;
            aRxData = reply.Item2 ?? new byte[0];
            return result;
        }
        #endregion

        private static uint Run<T>(int aHandle, byte aMode, byte aAddress, Func<SimulatedDevice, (uint, T)> aOperation, out T aValue)
        {
            aValue = default(T);
            Port port;
            if (!_Ports.TryGetValue(aHandle, out port)) return UnknownPort;
            lock (port.Devices)
            {
                foreach (SimulatedDevice device in port.Devices)
                {
                    device.Advance();
                }
                if (aMode == 1)
                {
                    foreach (SimulatedDevice device in port.Devices.Where(d => d.Settings.Baudrate == port.Baudrate))
                    {
                        device.BroadcastReply = aOperation(device);
                    }
                    return 0;
                }
                SimulatedDevice target = port.Devices.FirstOrDefault(d => d.Settings.Address == aAddress && d.Settings.Baudrate == port.Baudrate);
                if (target == null) return NoReply;
                (uint, T) reply;
                if (aMode == 2)
                {
                    if (!(target.BroadcastReply is ValueTuple<uint, T>)) return NoReply;
                    reply = (ValueTuple<uint, T>)target.BroadcastReply;
                    target.BroadcastReply = null;
                }
                else
                {
                    reply = aOperation(target);
                }
                aValue = reply.Item2;
                return reply.Item1;
            }
        }

        private static uint Do(int aHandle, byte aMode, byte aAddress, Func<SimulatedDevice, uint> aOperation)
        {
            int unused;
            return Run(aHandle, aMode, aAddress, d => (aOperation(d), 0), out unused);
        }

        private static uint Get<T>(int aHandle, byte aAddress, Func<SimulatedDevice, T> aRead, out T aValue)
        {
            return Run(aHandle, 0, aAddress, d => (0u, aRead(d)), out aValue);
        }

        private static uint Set(int aHandle, byte aAddress, Action<SimulatedDevice> aWrite)
        {
            return Do(aHandle, 0, aAddress, d => { aWrite(d); return 0; });
        }

        private static uint Copy<T>(uint aResult, T[] aValues, T[] aTarget, out byte aLength)
        {
            aLength = (byte)(aValues == null ? 0 : aValues.Length);
            if (aValues != null) Array.Copy(aValues, aTarget, aValues.Length);
            return aResult;
        }

        private static uint Unsigned(uint aResult, short aValue, out ushort aUnsigned)
        {
            aUnsigned = (ushort)aValue;
            return aResult;
        }

        private static ushort[] Unsigned(short[] aValues)
        {
            return aValues == null ? null : aValues.Select(v => (ushort)v).ToArray();
        }

        private static uint Text(int aHandle, byte aAddress, Func<SimulatedDevice, string> aRead, StringBuilder aText, int aSize)
        {
            string text;
            uint result = Get(aHandle, aAddress, aRead, out text);
            aText.Clear();
            if (text != null) aText.Append(text.Length < aSize ? text : text.Substring(0, aSize - 1));
            return result;
        }

        #region device settings
        public static uint GetSensorType(int aHandle, byte aAddress, out byte aType) { return Get(aHandle, aAddress, d => d.Settings.SensorType, out aType); }
        public static uint SetSensorType(int aHandle, byte aAddress, byte aType) { return Set(aHandle, aAddress, d => d.Settings.SensorType = aType); }
        public static uint GetTermination(int aHandle, byte aAddress, out byte aOn) { return Get(aHandle, aAddress, d => (byte)(d.Settings.Termination ? 1 : 0), out aOn); }
        public static uint SetTermination(int aHandle, byte aAddress, byte aOn) { return Set(aHandle, aAddress, d => d.Settings.Termination = aOn != 0); }
        public static uint GetReplyDelay(int aHandle, byte aAddress, out ushort aDelay) { return Get(aHandle, aAddress, d => d.Settings.ReplyDelay, out aDelay); }
        public static uint SetReplyDelay(int aHandle, byte aAddress, ushort aDelay) { return Set(aHandle, aAddress, d => d.Settings.ReplyDelay = aDelay); }
        public static uint DeviceSelftest(int aHandle, byte aAddress, out ushort aResult) { return Get(aHandle, aAddress, d => d.FailedChecks, out aResult); }
        public static uint GetMeasurementType(int aHandle, byte aAddress, out byte aType) { return Get(aHandle, aAddress, d => d.Settings.MeasurementType, out aType); }
        public static uint SetMeasurementType(int aHandle, byte aAddress, byte aType) { return Set(aHandle, aAddress, d => d.Settings.MeasurementType = aType); }
        public static uint GetLinearization(int aHandle, byte aAddress, out byte aOn) { return Get(aHandle, aAddress, d => (byte)(d.Settings.Linearization ? 1 : 0), out aOn); }
        public static uint SetLinearization(int aHandle, byte aAddress, byte aOn) { return Set(aHandle, aAddress, d => d.Settings.Linearization = aOn != 0); }
        public static uint GetMeasurementDataType(int aHandle, byte aAddress, out byte aType) { return Get(aHandle, aAddress, d => d.Settings.DataType, out aType); }
        public static uint GetAveraging(int aHandle, byte aAddress, out byte aOn) { return Get(aHandle, aAddress, d => (byte)(d.Settings.Averaging ? 1 : 0), out aOn); }
        public static uint SetAveraging(int aHandle, byte aAddress, byte aOn) { return Set(aHandle, aAddress, d => d.Settings.Averaging = aOn != 0); }
        public static uint GetOffset(int aHandle, byte aAddress, out ushort aOffset) { return Get(aHandle, aAddress, d => d.Settings.Offset, out aOffset); }
        public static uint GetScaleFactor(int aHandle, byte aAddress, out ushort aScaleFactor) { return Get(aHandle, aAddress, d => d.Settings.ScaleFactor, out aScaleFactor); }
        public static uint GetFlowUnit(int aHandle, byte aAddress, out ushort aUnit) { return Get(aHandle, aAddress, d => d.Settings.FlowUnit, out aUnit); }
        public static uint GetSensorSerialNumber(int aHandle, byte aAddress, out uint aSerialNumber) { return Get(aHandle, aAddress, d => d.SerialNumber, out aSerialNumber); }
        public static uint GetSensorItemNumber(int aHandle, byte aAddress, StringBuilder aText, int aSize) { return Text(aHandle, aAddress, d => d.ItemNumber, aText, aSize); }
        public static uint GetFlowUnitString(int aHandle, byte aAddress, StringBuilder aText, int aSize) { return Text(aHandle, aAddress, d => UnitText(d.Settings.FlowUnit), aText, aSize); }
        public static uint GetExtendedBufferSize(int aHandle, byte aMode, byte aAddress, out uint aSize) { return Run(aHandle, aMode, aAddress, d => (0u, d.Settings.ExtendedBufferSize), out aSize); }

        /// <summary>
        /// The scale factor and unit of a measurement command, with a CRC-8 (polynomial 0x31, start
        /// 0xFF) over their four bytes, high byte first.
        /// </summary>
        public static uint GetScaleFactorAndUnit(int aHandle, byte aAddress, ushort aCommand, out ushort aScaleFactor, out ushort aUnit, out ushort aCrc)
        {
            SimulatedSettings settings;
            uint result = Get(aHandle, aAddress, d => d.Settings, out settings);
            aScaleFactor = settings == null ? (ushort)0 : settings.ScaleFactor;
            aUnit = settings == null ? (ushort)0 : settings.FlowUnit;
            byte crc = 0xFF;
            foreach (byte b in new[] { (byte)(aScaleFactor >> 8), (byte)aScaleFactor, (byte)(aUnit >> 8), (byte)aUnit })
            {
                crc ^= b;
                for (int i = 0; i < 8; i++) crc = (byte)((crc & 0x80) != 0 ? (crc << 1) ^ 0x31 : crc << 1);
            }
            aCrc = crc;
            return result;
        }

        private static readonly string[] Prefixes = { null, null, null, "n", "u", "m", "c", "d", "", "-", "h", "k", "M", "G", null, null };
        private static readonly string[] TimeBases = { "", "/us", "/ms", "/s", "/min", "/h", "/day" };
        private static readonly Dictionary<int, string> Quantities = new Dictionary<int, string>
        {
            { 0, "ln" }, { 1, "sl" }, { 2, "sl" }, { 3, "sl" }, { 8, "l" }, { 9, "g" }, { 16, "Pa" }, { 17, "bar" }, { 18, "mH2O" }, { 19, "inH2O" }
        };

        private static string UnitText(ushort aCode)
        {
            int time = (aCode >> 4) & 0xF;
            string quantity;
            if (Prefixes[aCode & 0xF] == null || time >= TimeBases.Length || !Quantities.TryGetValue((aCode >> 8) & 0x1F, out quantity)) return "";
            return Prefixes[aCode & 0xF] + quantity + TimeBases[time];
        }
        #endregion

        #region EEPROM and registers
        public static uint ReadSensorEeprom(int aHandle, byte aAddress, ushort aEepromAddress, out ushort aData)
        {
            return Run(aHandle, 0, aAddress, d => d.Check(aEepromAddress, () => d.Eeprom[aEepromAddress]), out aData);
        }

        public static uint WriteSensorEeprom(int aHandle, byte aAddress, ushort aEepromAddress, ushort aData)
        {
            return Do(aHandle, 0, aAddress, d => d.Check(aEepromAddress, () => d.Eeprom[aEepromAddress] = aData).Item1);
        }

        public static uint ReadSensorRegister(int aHandle, byte aAddress, byte aRegister, out ushort aData) { return Get(aHandle, aAddress, d => d.Registers[aRegister], out aData); }
        public static uint WriteSensorRegister(int aHandle, byte aAddress, byte aRegister, ushort aData) { return Set(aHandle, aAddress, d => d.Registers[aRegister] = aData); }
        #endregion

        #region measurements
        public static uint StartSingleMeasurement(int aHandle, byte aAddress) { return Do(aHandle, 0, aAddress, d => d.StartSingle()); }
        public static uint GetSensorBusy(int aHandle, byte aAddress, out byte aBusy) { return Get(aHandle, aAddress, d => (byte)(d.ContinuousEnabled ? 1 : 0), out aBusy); }

        public static uint GetSingleMeasurementSigned(int aHandle, byte aAddress, out short aValue)
        {
            return Run(aHandle, 0, aAddress, d => d.TakeSingle(), out aValue);
        }

        public static uint GetSingleMeasurementUnsigned(int aHandle, byte aAddress, out ushort aValue)
        {
            short value;
            return Unsigned(GetSingleMeasurementSigned(aHandle, aAddress, out value), value, out aValue);
        }

        public static uint StartContinuousMeasurement(int aHandle, byte aMode, byte aAddress, ushort aInterval)
        {
            return Do(aHandle, aMode, aAddress, d => d.Start(aInterval));
        }

        public static uint StartContMeasurementWithResolution(int aHandle, byte aMode, byte aAddress, ushort aInterval, byte aResolution)
        {
            return Do(aHandle, aMode, aAddress, d => { d.Resolution = aResolution; return d.Start(aInterval); });
        }

        public static uint StartContMeasurementWithCommand(int aHandle, byte aMode, byte aAddress, ushort aInterval, ushort aCommand)
        {
            return StartContMeasurementWithParameterAdv(aHandle, aMode, aAddress, aInterval, aCommand, new byte[0], 0, 0);
        }

        public static uint StartContMeasurementWithCommandAdv(int aHandle, byte aMode, byte aAddress, ushort aInterval, ushort aCommand, ushort aParameterWord)
        {
            return StartContMeasurementWithParameterAdv(aHandle, aMode, aAddress, aInterval, aCommand, new byte[0], 0, aParameterWord);
        }

        public static uint StartContMeasurementWithParameter(int aHandle, byte aMode, byte aAddress, ushort aInterval, ushort aCommand, byte[] aParameter, byte aLength)
        {
            return StartContMeasurementWithParameterAdv(aHandle, aMode, aAddress, aInterval, aCommand, aParameter, aLength, 0);
        }

        public static uint StartContMeasurementWithParameterAdv(int aHandle, byte aMode, byte aAddress, ushort aInterval, ushort aCommand, byte[] aParameter, byte aLength, ushort aParameterWord)
        {
            return Do(aHandle, aMode, aAddress, d =>
            {
                d.Command = aCommand;
                d.Parameter = aParameter.Take(aLength).ToArray();
                d.ParameterWord = aParameterWord;
                return d.Start(aInterval);
            });
        }

        public static uint TriggerContinuousMeasurement(int aHandle, byte aMode, byte aAddress)
        {
            return Do(aHandle, aMode, aAddress, d => d.Start(d.Interval));
        }

        public static uint StopContinuousMeasurement(int aHandle, byte aMode, byte aAddress)
        {
            return Do(aHandle, aMode, aAddress, d => d.Stop());
        }

        public static uint StopContinuousMeasurementWithCommand(int aHandle, byte aMode, byte aAddress, ushort aCommand)
        {
            return Do(aHandle, aMode, aAddress, d => { d.Command = aCommand; return d.Stop(); });
        }

        public static uint GetContinuousMeasurementStatus(int aHandle, byte aAddress, out byte aEnabled, out ushort aInterval)
        {
            (byte, ushort) status;
            uint result = Get(aHandle, aAddress, d => ((byte)(d.ContinuousEnabled ? 1 : 0), d.Interval), out status);
            aEnabled = status.Item1;
            aInterval = status.Item2;
            return result;
        }

        public static uint GetLastMeasurementSigned(int aHandle, byte aMode, byte aAddress, out short aValue)
        {
            return Run(aHandle, aMode, aAddress, d => d.TakeLast(true), out aValue);
        }

        public static uint GetLastMeasurementUnsigned(int aHandle, byte aMode, byte aAddress, out ushort aValue)
        {
            short value;
            return Unsigned(GetLastMeasurementSigned(aHandle, aMode, aAddress, out value), value, out aValue);
        }

        public static uint GetLastMeasurementWithoutClearSigned(int aHandle, byte aMode, byte aAddress, out short aValue)
        {
            return Run(aHandle, aMode, aAddress, d => d.TakeLast(false), out aValue);
        }

        public static uint GetLastMeasurementWithoutClearUnsigned(int aHandle, byte aMode, byte aAddress, out ushort aValue)
        {
            short value;
            return Unsigned(GetLastMeasurementWithoutClearSigned(aHandle, aMode, aAddress, out value), value, out aValue);
        }

        /// <summary>
        /// The last sample of every channel (flow, temperature, pressure); a non-zero aClear clears it.
        /// </summary>
        public static uint GetLastMeasurementAllChannels(int aHandle, byte aMode, byte aAddress, byte aClear, short[] aData)
        {
            short[] values;
            byte length;
            return Copy(Run(aHandle, aMode, aAddress, d => d.TakeLastChannels(aClear != 0), out values), values, aData, out length);
        }

        public static uint GetMeasurementBufferSigned(int aHandle, byte aMode, byte aAddress, short[] aData, out byte aLength)
        {
            short[] values;
            return Copy(Run(aHandle, aMode, aAddress, d => d.TakeBuffer(false), out values), values, aData, out aLength);
        }

        public static uint GetMeasurementBufferUnsigned(int aHandle, byte aMode, byte aAddress, ushort[] aData, out byte aLength)
        {
            short[] values;
            return Copy(Run(aHandle, aMode, aAddress, d => d.TakeBuffer(false), out values), Unsigned(values), aData, out aLength);
        }

        public static uint GetExtendedBufferSigned(int aHandle, byte aMode, byte aAddress, short[] aData, out byte aLength)
        {
            short[] values;
            return Copy(Run(aHandle, aMode, aAddress, d => d.TakeBuffer(true), out values), values, aData, out aLength);
        }

        public static uint GetExtendedBufferUnsigned(int aHandle, byte aMode, byte aAddress, ushort[] aData, out byte aLength)
        {
            short[] values;
            return Copy(Run(aHandle, aMode, aAddress, d => d.TakeBuffer(true), out values), Unsigned(values), aData, out aLength);
        }

        /// <summary>
        /// Whole samples of the three channels, one after the other; the samples lost to a full buffer
        /// since the last read, and the words left.
        /// </summary>
        public static uint GetInterlacedBufferSigned(int aHandle, byte aMode, byte aAddress, short[] aData, out byte aLength,
                                                     out uint aLost, out ushort aRemaining, out ushort aInterlaced)
        {
            Tuple<short[], uint, ushort> reply;
            uint result = Run(aHandle, aMode, aAddress, d => d.TakeInterlaced(), out reply);
            aLost = reply == null ? 0 : reply.Item2;
            aRemaining = reply == null ? (ushort)0 : reply.Item3;
            aInterlaced = 3;
            return Copy(result, reply == null ? null : reply.Item1, aData, out aLength);
        }

        public static uint ClearBuffer(int aHandle, byte aMode, byte aAddress)
        {
            return Do(aHandle, aMode, aAddress, d => d.ClearBuffers());
        }
        #endregion

        #region totalizator
        public static uint GetTotalizatorStatus(int aHandle, byte aAddress, out byte aEnabled) { return Get(aHandle, aAddress, d => (byte)(d.TotalizatorEnabled ? 1 : 0), out aEnabled); }

        public static uint SetTotalizatorStatus(int aHandle, byte aMode, byte aAddress, byte aEnabled)
        {
            return Do(aHandle, aMode, aAddress, d => { d.TotalizatorEnabled = aEnabled != 0; return 0; });
        }

        public static uint GetTotalizatorValue(int aHandle, byte aMode, byte aAddress, out long aValue)
        {
            return Run(aHandle, aMode, aAddress, d => (0u, d.Totalizator), out aValue);
        }

        public static uint ResetTotalizator(int aHandle, byte aMode, byte aAddress)
        {
            return Do(aHandle, aMode, aAddress, d => { d.Totalizator = 0; return 0; });
        }
        #endregion
    }
}
