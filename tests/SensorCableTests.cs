/*
 * Tests the SensorCableAtlas driver and its static broadcast helpers over a simulated SHDLC bus.
 * Each test gets a new port name, the first simulated device on it, a connection at 115200 baud
 * and an atlas at address 0. Tests arrange device values directly, drive the driver, then compare
 * driver results with the simulated state. Moving the device to another address or baudrate is how
 * failed reads are provoked. Several tests sleep while continuous measurement runs, so buffer
 * lengths are checked as ranges or against each other instead of exact counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DeviceDriverRoles;
using Melmevan.Calc;
using Melmevan.SHDLC;
using Melmevan.SHDLC.SensorCable;
using Xunit;

namespace Tests
{
    public class SensorCableTests
    {
        /// <summary>
        /// Shared by all test classes; Interlocked.Increment keeps names unique when tests run in
        /// parallel.
        /// </summary>
        static int _PortNumber;

        internal static string NewPort()
        {
            return "SIM" + Interlocked.Increment(ref _PortNumber);
        }

        string _Port = NewPort();
        SimulatedDevice _Device;
        ShdlcConnection _Connection;
        SensorCableAtlas _Atlas;

        public SensorCableTests()
        {
            _Device = SimulatedBus.Devices(_Port)[0];
            _Connection = new ShdlcConnection(_Port, 115200, false);
            // Opening the atlas already talks to the device, since the constructor sets its sensor
            // type.
            _Atlas = new SensorCableAtlas(_Connection, 0);
        }

        [Fact]
        public void OpeningAnAtlasSetsTheSensorType()
        {
            string port = NewPort();
            SimulatedDevice device = SimulatedBus.Devices(port)[0];
            Assert.Equal(0, device.Settings.SensorType);
            SensorCableAtlas atlas = new SensorCableAtlas(new ShdlcConnection(port, 115200, false), 0);
            // Constructing the atlas alone writes the sensor type to a device that started at 0.
            Assert.Equal((byte)SensorType.Atlas, device.Settings.SensorType);
            Assert.Equal(SensorType.Atlas, atlas.Sensor);
        }

        [Fact]
        public void GetFlowScalesTheRawValueAndReportsAFailedRead()
        {
            _Device.Flow = 1200;
            _Device.Settings.Offset = 200;
            _Device.Settings.ScaleFactor = 500;
            IGetFlow flow = _Atlas;
            _Atlas.InitializeFlowReference();
            // Worked number: the raw 1200 minus offset 200 gives 1000, times the unit factor
            // 0.001/60 and divided by scale 500, about 3.33e-8.
            Assert.Equal((1200 - 200) * (0.001 / 60) / 500, flow.GetFlow().Value, 12);
            Assert.Equal(DevDriverState.Complete, flow.GetDriverState());

            // With data type 1 the raw value is read unsigned, so -1 becomes 65535 before the
            // offset is taken off; InitializeFlowReference is called again to pick up the changed
            // settings.
            _Device.Settings.DataType = 1;
            _Device.Flow = -1;
            _Atlas.InitializeFlowReference();
            Assert.Equal((65535 - 200) * (0.001 / 60) / 500, flow.GetFlow().Value, 12);

            // The device now answers only at address 9, so the read at address 0 fails: GetFlow
            // returns null and the error and driver state record the failure.
            _Device.Settings.Address = 9;
            Assert.Null(flow.GetFlow());
            Assert.IsType<SensorCableException>(flow.GetError());
            Assert.Equal(DevDriverState.Error, flow.GetDriverState());
        }

        [Fact]
        public void TemperaturePressureAndSerialNumberThroughTheirRoles()
        {
            _Device.Temperature = 235;
            _Device.Flow = 900;
            _Device.Settings.Offset = 100;
            _Device.Settings.ScaleFactor = 400;
            _Device.Eeprom[0x31FD] = 0xC001;
            _Device.Eeprom[0x31FE] = 0x4002;
            // This timeout bounds the waits in the role calls below.
            _Atlas.Timeout = TimeSpan.FromMilliseconds(500);
            Assert.Equal(235, ((IGetTemperature)_Atlas).GetTemperature());
            // Reading the temperature through its role leaves the measurement type at Flow with
            // continuous measurement running.
            Assert.Equal(MeasureType.Flow, _Atlas.MeasurementType);
            Assert.True(_Device.ContinuousEnabled);
            // The pressure role returns (raw - offset) / scale with no unit factor: (900 - 100) /
            // 400 = 2.
            Assert.Equal((900 - 100) / 400.0, ((IGetDifferentialPressure)_Atlas).GetDifferentialPressure());
            Assert.True(_Device.ContinuousEnabled);
            Assert.NotNull(((IGetFlow)_Atlas).GetFlow());
            // The serial number role builds its value from the two EEPROM words set above.
            Assert.Equal(((1L << 14) | 2).ToString(), ((IGetSerialNumber)_Atlas).GetSerialNumber());
        }

        [Fact]
        public void SingleMeasurementsSignedAndUnsigned()
        {
            _Device.Flow = -5;
            _Atlas.StartSingleMeasurement();
            // Each StartSingleMeasurement is followed by one read; as unsigned, -5 reads as 65536
            // - 5 = 65531.
            Assert.Equal(-5, _Atlas.GetSingleMeasurementSigned(100));
            _Atlas.StartSingleMeasurement();
            Assert.Equal(65531, _Atlas.GetSingleMeasurementUnsigned(100));
            // No new measurement was started, so this read waits 20 ms and times out.
            Assert.Throws<TimeoutException>(() => _Atlas.GetSingleMeasurementSigned(20));
            _Device.Settings.Address = 3;
            // Once the device answers elsewhere, the read fails with a driver exception even with
            // a timeout of -1.
            Assert.Throws<SensorCableException>(() => _Atlas.GetSingleMeasurementSigned(-1));
        }

        [Fact]
        public void ContinuousMeasurementStartVariantsStatusAndLastValues()
        {
            ushort interval;
            _Atlas.StartContinuousMeasurement(20);
            Assert.True(_Atlas.IsContinuousMeasurementEnabled(out interval));
            Assert.Equal(20, interval);
            _Atlas.StartContinuousMeasurement(30, 14);
            // Each start variant records its extra argument on the device: resolution, command,
            // parameter word or parameter bytes.
            Assert.Equal(14, _Device.Resolution);
            _Atlas.StartContMeasurementWithCommand(40, 0x1234);
            Assert.Equal(0x1234, _Device.Command);
            _Atlas.StartContMeasurementWithCommandAdv(40, 0x11, 7);
            Assert.Equal(7, _Device.ParameterWord);
            _Atlas.StartContMeasurementWithParameter(40, 0x12, new byte[] { 1, 2 });
            Assert.Equal(new byte[] { 1, 2 }, _Device.Parameter);
            _Atlas.StartContMeasurementWithParameterAdv(50, 0x13, new byte[] { 3 }, 9);
            Assert.Equal(new byte[] { 3 }, _Device.Parameter);
            _Atlas.StopContinuousMeasurementWithCommand(0x22);
            Assert.False(_Atlas.IsContinuousMeasurementEnabled(out interval));
            Assert.Equal(0x22, _Device.Command);
            // Called without an interval, the start uses 50, the last interval set.
            _Atlas.StartContinuousMeasurement();
            Assert.True(_Atlas.IsContinuousMeasurementEnabled(out interval));
            Assert.Equal(50, interval);

            _Device.Flow = -7;
            _Device.Temperature = 250;
            _Device.Pressure = 3;
            Thread.Sleep(60);
            _Atlas.StopContinuousMeasurement();
            // The reads without clear keep returning the last sample after measurement has
            // stopped; -7 unsigned is 65529.
            Assert.Equal(-7, _Atlas.GetContinuousMeasurementWithoutClearSigned(100));
            Assert.Equal(65529, _Atlas.GetContinuousMeasurementWithoutClearUnsigned(100));
            // The all-channels read returns flow, temperature and pressure in that order.
            Assert.Equal(new short[] { -7, 250, 3 }, _Atlas.GetContinuousMeasurementSignedAllChannels(100));
            // The clearing read uses up the last sample, so with measurement stopped it times out
            // waiting for a new one.
            Assert.Throws<TimeoutException>(() => _Atlas.GetContinuousMeasurementSigned(30));

            _Atlas.StartContinuousMeasurement(5);
            Assert.Equal(-7, _Atlas.GetContinuousMeasurementSigned(100));
            Assert.Equal(65529, _Atlas.GetContinuousMeasurementUnsigned(100));
            _Atlas.StopContinuousMeasurement();
            Assert.Throws<TimeoutException>(() => _Atlas.GetContinuousMeasurementUnsigned(30));
        }

        [Fact]
        public void MeasurementExtendedAndInterlacedBuffersAndClear()
        {
            _Device.Flow = -3;
            _Device.Temperature = 21;
            _Device.Pressure = 4;
            _Atlas.StartContinuousMeasurement(5);
            Thread.Sleep(60);
            _Atlas.StopContinuousMeasurement();
            // 60 ms at a 5 ms interval yields some samples, but timing varies, so only a range of
            // lengths is checked.
            short[] signed = _Atlas.GetContinuousMeasurementsSigned();
            Assert.InRange(signed.Length, 2, 127);
            Assert.All(signed, v => Assert.Equal(-3, v));
            // Reading the buffer drains it, so the unsigned read right after finds nothing.
            Assert.Empty(_Atlas.GetContinuousMeasurementsUnsigned());
            // The extended buffer is separate from the plain one and still holds the same samples;
            // it empties once read, as the next line shows.
            Assert.All(_Atlas.GetExtendedBufferUnsigned(), v => Assert.Equal(65533, v));
            Assert.Empty(_Atlas.GetExtendedBufferSigned());
            uint lost;
            ushort remaining, interlaced;
            // The interlaced buffer holds one flow, temperature and pressure triple per sample,
            // and the out values report three channels with nothing lost or left.
            short[] channels = _Atlas.GetInterlacedBufferSigned(out lost, out remaining, out interlaced);
            Assert.Equal(3, interlaced);
            Assert.Equal(0u, lost);
            Assert.Equal(0, remaining);
            Assert.NotEmpty(channels);
            Assert.Equal(Enumerable.Repeat(new short[] { -3, 21, 4 }, channels.Length / 3).SelectMany(c => c), channels);

            _Atlas.StartContinuousMeasurement(5);
            Thread.Sleep(30);
            _Atlas.StopContinuousMeasurement();
            // After a short run, ClearBuffer empties all three buffers at once.
            _Atlas.ClearBuffer();
            Assert.Empty(_Atlas.GetContinuousMeasurementsSigned());
            Assert.Empty(_Atlas.GetExtendedBufferSigned());
            Assert.Empty(_Atlas.GetInterlacedBufferSigned(out lost, out remaining, out interlaced));
        }

        [Fact]
        public void TotalizatorSumsSamplesWhileEnabled()
        {
            _Device.Flow = 4;
            _Atlas.TotalizatorEnabled = true;
            Assert.True(_Atlas.TotalizatorEnabled);
            _Atlas.StartContinuousMeasurement(5);
            Thread.Sleep(50);
            _Atlas.StopContinuousMeasurement();
            int samples = _Atlas.GetExtendedBufferSigned().Length;
            // Each sample adds the flow of 4 to the totalizator, so the total is 4 times the
            // number of samples buffered.
            Assert.Equal(4L * samples, _Atlas.TotalizatorValue);
            _Atlas.ResetTotalizator();
            Assert.Equal(0L, _Atlas.TotalizatorValue);
            _Atlas.TotalizatorEnabled = false;
            Assert.False(_Atlas.TotalizatorEnabled);
        }

        [Fact]
        public void BroadcastCommandsReachEveryDeviceAndPollEachOne()
        {
            SimulatedDevice second = new SimulatedDevice(1) { Flow = 22 };
            // A second device at address 1 joins the same bus, so one broadcast reaches both
            // simulated devices.
            SimulatedBus.Devices(_Port).Add(second);
            _Device.Flow = 11;
            int[] addresses = { 0, 1, 7 };
            Dictionary<int, int> responses;
            Assert.True(SensorCableFlowSensor.SetTotalizatorStatusBroadcast(_Connection, new[] { 0, 1 }, out responses, true));
            Assert.True(_Device.TotalizatorEnabled && second.TotalizatorEnabled);
            // Address 7 has no device, so the broadcast returns false and reports NoReply for 7,
            // while 0 and 1 answer with 0.
            Assert.False(SensorCableFlowSensor.StartContinuousMeasurementBroadcast(_Connection, addresses, out responses, 5));
            Assert.Equal(new[] { 0, 0, (int)SensorCableDllAdapter.NoReply }, addresses.Select(a => responses[a]));
            Assert.True(_Device.ContinuousEnabled && second.ContinuousEnabled);

            Dictionary<int, short> last;
            Assert.False(SensorCableFlowSensor.GetContinuousMeasurementSignedBroadcast(_Connection, addresses, out responses, out last));
            // An address that did not answer gets 0 as its last value.
            Assert.Equal(new short[] { 11, 22, 0 }, addresses.Select(a => last[a]));
            Thread.Sleep(30);
            Assert.True(SensorCableFlowSensor.StopContinuousMeasurementBroadcast(_Connection, new[] { 0, 1 }, out responses));
            Assert.False(_Device.ContinuousEnabled || second.ContinuousEnabled);

            Dictionary<int, short[]> buffers;
            Assert.False(SensorCableFlowSensor.GetExtendedBufferSignedBroadcast(_Connection, addresses, out responses, out buffers));
            Assert.All(buffers[1], v => Assert.Equal(22, v));
            // The address that did not answer gets a null buffer, not an empty one.
            Assert.Null(buffers[7]);
            Dictionary<int, long> totals;
            Assert.True(SensorCableFlowSensor.GetTotalizatorValueBroadcast(_Connection, new[] { 0, 1 }, out responses, out totals));
            // The totalizator enabled at the start has summed 22 per sample, matching the buffer
            // read from address 1.
            Assert.Equal(22L * buffers[1].Length, totals[1]);
            Assert.True(SensorCableFlowSensor.ResetTotalizatorBroadcast(_Connection, new[] { 1 }, out responses));
            Assert.Equal(0L, second.Totalizator);
            // Assert.Throws matches only the exact Exception type, so the failure for address 255
            // is raised as a plain Exception.
            Assert.Throws<Exception>(() => SensorCableFlowSensor.ClearBufferBroadcast(_Connection, new[] { 255 }, out responses));
        }

        [Fact]
        public void SensorSettingsAndAtlasRegisters()
        {
            _Device.Settings.FlowUnit = 0x084B;
            _Device.Settings.ScaleFactor = 13;
            _Device.ItemNumber = "1-100";
            _Device.SerialNumber = 4711;
            _Device.Settings.Offset = 32;
            Assert.Equal("kl/min", _Atlas.FlowUnit);
            Assert.Equal(0x084B, _Atlas.FlowUnitCode);
            Assert.Equal(13, _Atlas.ScaleFactor);
            ushort unit, crc;
            Assert.Equal(13, _Atlas.GetScaleFactorAndUnit(0x31, out unit, out crc));
            Assert.Equal(0x084B, unit);
            _Atlas.MeasurementType = MeasureType.Temperature;
            Assert.Equal(MeasureType.Temperature, _Atlas.MeasurementType);
            _Atlas.Linearization = false;
            Assert.False(_Atlas.Linearization);
            Assert.False(_Atlas.IsMeasurementDataUnsigned);
            Assert.Equal("1-100", _Atlas.SensorItemNumber);
            Assert.Equal(4711u, _Atlas.SensorSerialNumber);
            Assert.Equal(_Device.Settings.ExtendedBufferSize, _Atlas.ExtendedBufferSize);
            _Atlas.Averaging = true;
            Assert.True(_Atlas.Averaging);
            Assert.Equal(32, _Atlas.Offset);
            _Atlas.WriteRegister((AtlasRegister)5, 0xBEEF);
            // Registers can be cast from plain integers; a written value reads back unchanged.
            Assert.Equal(0xBEEF, _Atlas.ReadRegister((AtlasRegister)5));
        }

        [Fact]
        public void EepromWordsRangesAndChecksummedBlocks()
        {
            _Atlas.WriteEeprom(0x0100, 0x1234);
            Assert.Equal(0x1234, _Atlas.ReadEeprom(0x0100));
            _Atlas.WriteEeprom(0x3000, new ushort[] { 1, 2, 3 });
            // A range write and a range read of three words starting at 0x3000.
            Assert.Equal(new ushort[] { 1, 2, 3 }, _Atlas.ReadEeprom(0x3000, 3));
            // 0x3200 lies past the end of the EEPROM the atlas reads, so a driver exception is
            // raised.
            Assert.Throws<SensorCableException>(() => _Atlas.ReadEeprom(0x3200));

            _Atlas.WriteEeprom(0x31E1, new ushort[] { 7, 8 });
            _Atlas.WriteEeprom(0x31F9, 9);
            AtlasCrc32Calculator calculator = new AtlasCrc32Calculator();
            // Each pair is a block's start and word count; after the writes into these blocks, the
            // device holds a two-word CRC of each block directly after it.
            foreach (int[] block in new[] { new[] { 0x31E1, 11 }, new[] { 0x31F0, 5 }, new[] { 0x31F8, 3 } })
            {
                ushort[] words = _Device.Eeprom.Skip(block[0]).Take(block[1]).ToArray();
                Assert.Equal(calculator.CalculateCrc(words), _Device.Eeprom.Skip(block[0] + block[1]).Take(2).ToArray());
            }
            ushort[] whole = _Atlas.ReadWholeEeprom();
            // The whole read returns the 0x200 words from 0x3000 up, so 0x31F9 appears at index
            // 0x31F9 - 0x3000 = 0x1F9.
            Assert.Equal(_Device.Eeprom.Skip(0x3000).Take(0x200), whole);
            Assert.Equal(9, whole[0x1F9]);
        }

        [Fact]
        public void DisposeStopsContinuousMeasurement()
        {
            _Atlas.StartContinuousMeasurement(10);
            _Atlas.Dispose();
            Assert.False(_Device.ContinuousEnabled);
        }

        [Fact]
        public void Crc32AndFlowUnitConversion()
        {
            // A fixed input and its expected two-word CRC, checking the calculator on its own.
            Assert.Equal(new ushort[] { 0x9AE0, 0xDAAF }, new AtlasCrc32Calculator().CalculateCrc(new ushort[] { 0x3132, 0x3334, 0x3536, 0x3738 }));
            Assert.Equal(0.001 / 60, FlowUnit.Parse(0x0845).GetConversionFactor(), 15);
            Assert.Equal(1e-6 / 1e-3, FlowUnit.Parse(0x0324).GetConversionFactor(), 15);
            // Codes FlowUnit cannot parse throw FormatException.
            Assert.Throws<FormatException>(() => FlowUnit.Parse(0x1145));
            Assert.Throws<FormatException>(() => FlowUnit.Parse(0x0805));
        }

        [Fact]
        public void ShdlcCommandsOfTheDevice()
        {
            ShdlcDevice device = _Atlas;
            Assert.Equal(115200, device.GetBaudrate());
            // The device switches to 57600 while the connection stays at 115200, so the next read
            // fails until the connection follows.
            device.SetBaudrate(57600, false);
            Assert.Equal(57600, _Device.Settings.Baudrate);
            Assert.Throws<SensorCableException>(() => _Atlas.Sensor);
            _Connection.Baudrate = 57600;
            device.SetDeviceAddress(AddressType.Current, 4);
            // After the address change, address 0 no longer answers.
            Assert.Throws<ShdlcException>(() => device.GetBaudrate());
            // A new atlas at address 4 reaches the device at its new address.
            device = new SensorCableAtlas(_Connection, 4);
            Assert.Equal(0, device.GetDeviceAddress(AddressType.New));
            // After Reset the device answers again at address 0 and 115200, so the baudrate and
            // address written above do not survive the reset.
            device.Reset();
            _Connection.Baudrate = 115200;
            device = new SensorCableAtlas(_Connection, 0);
            Assert.Equal(0, device.GetDeviceAddress(AddressType.Current));
            device.SetAccessLevel(AccessLevels.R_and_D_Access_Level, true, 0UL);
            bool isVolatile;
            Assert.Equal(AccessLevels.R_and_D_Access_Level, device.GetAccessLevel(out isVolatile));
            Assert.True(isVolatile);
            ShdlcException error = Assert.Throws<ShdlcException>(() => device.SetAccessLevel(0, false, 0UL));
            // The device's error code appears in the exception message, and TranslateErrorCode
            // turns code 4 into its text.
            Assert.StartsWith("SHDLC error 4:", error.Message);
            Assert.Equal("Parameter out of range.", device.TranslateErrorCode(4));
        }
    }
}
