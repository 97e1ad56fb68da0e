/*
 * Drives AnalogLiquiSensor through a connected DeviceConnector against the first simulated device
 * on the port from SensorCableTests.NewPort, whose calibration register and EEPROM words the
 * constructor seeds. The tests check four things: the analog settings the sensor reads and writes
 * back, the default calibration field and per-field scale factors, and how a filter time splits
 * into resolution, interval and moving-average length. xUnit builds a new instance for each test,
 * so the seeding runs again before every test.
 */
using System;
using Melmevan.SHDLC;
using Melmevan.SHDLC.SensorCable;
using SensorCable_GuiComponents;
using Xunit;

namespace Tests
{
    public class AnalogLiquiSensorTests
    {
        /// <summary>
        /// 1 * 768 + 704 = 1472, the EEPROM word where SetDefaultCalibField must store the field
        /// number.
        /// </summary>
        const int USER_REGISTER = 1 * 768 + 704;
        readonly SimulatedDevice _Device;
        readonly AnalogLiquiSensor _Sensor;

        public AnalogLiquiSensorTests()
        {
            string port = SensorCableTests.NewPort();
            // SimulatedBus creates this device at address 0 with 115200 baud, which the connection
            // settings below match.
            _Device = SimulatedBus.Devices(port)[0];
            _Device.Registers[(int)TitanRegister.CalibrationSetupRegister] = 0x0001;
            // A 128-word table of 0, 10, ..., 1270 from word 256; the expected maximum flow of
            // 12.7 equals its last word, 1270, over the value 100 seeded at word 694.
            for (int i = 0; i < 128; i++) _Device.Eeprom[256 + i] = (ushort)(i * 10);
            _Device.Eeprom[694] = 100;
            _Device.Eeprom[695] = 0x0845;
            // Word 694 of the block 2 * 768 further on holds 250, the value GetScaleFactorFlow(2)
            // must return.
            _Device.Eeprom[694 + 2 * 768] = 250;
            DeviceConnector connector = new DeviceConnector(new AppEventNotifier(), new ConnectionSettings { ComPort = port, Baudrate = 115200 });
            connector.Connect();
            _Sensor = new AnalogLiquiSensor(connector);
        }

        [Fact]
        public void DefaultSettingsComeFromTheCalibrationField()
        {
            AnalogLiquiSensor.stAnalogSettings settings = _Sensor.ReadCurrentAnalogSettings(false);
            Assert.False(settings.SettingValid);
            Assert.Equal(3, settings.MeasureInterval);
            Assert.Equal(11, settings.Resolution);
            Assert.Equal(12.7, settings.MaxFlow);
            Assert.Equal(12.7, settings.AoutMaxFlow);
            Assert.Equal("ml/min", settings.FlowUnit);
            Assert.Equal("ml", settings.VolumeUnit);
            Assert.Equal(10.5, settings.LimitVoltage);
            Assert.Equal(80, settings.LowSwitch);
            Assert.Equal(8, settings.LowSwitchHyst);
            Assert.Equal(130000 / 100.0 / 60000, settings.VolumePerPulse);
            // The read must leave the device at the operator access level.
            Assert.Equal(AccessLevels.Operator_Access_Level, _Device.Settings.AccessLevel);
        }

        [Fact]
        public void WrittenSettingsReadBack()
        {
            AnalogLiquiSensor.stAnalogSettings settings = _Sensor.ReadCurrentAnalogSettings(true);
            settings.FilterTime = 5000;
            settings.AoutMinFlow = 1;
            settings.AoutMaxFlow = 10;
            settings.MinVoltage = 1;
            settings.MaxVoltage = 9;
            settings.LimitVoltage = 10;
            settings.LowLimitVoltage = 0.5;
            settings.FilteredAOut = true;
            settings.DigitalMode = 1;
            settings.FilteredDOut = true;
            settings.IgnoreNegValues = true;
            settings.LowSwitch = 50;
            settings.LowSwitchHyst = 4;
            settings.UpSwitch = 100;
            settings.UpSwitchHyst = 2;
            settings.VolumePerPulse = 0.5;
            settings.Pulsewith = 20;
            _Sensor.WriteSettings(settings);

            // Read-back expects the settings marked valid at version 2, and the filter time split
            // as in the theory row for 5000: interval 6 times length 833 gives 4998, with
            // resolution 12.
            AnalogLiquiSensor.stAnalogSettings expected = settings;
            expected.SettingValid = true;
            expected.SettingVersion = 2;
            expected.FilterTime = 6 * 833;
            expected.MeasureInterval = 6;
            expected.MovingAverageLength = 833;
            expected.Resolution = 12;
            Assert.Equal(expected, _Sensor.ReadCurrentAnalogSettings(false));
            Assert.Equal(AccessLevels.Operator_Access_Level, _Device.Settings.AccessLevel);

            // A flow of -400 for 0 V must make WriteSettings throw with a message naming that
            // field.
            settings.AoutMinFlow = -400;
            Exception error = Assert.Throws<Exception>(() => _Sensor.WriteSettings(settings));
            Assert.Contains("Flow at 0V", error.Message);
        }

        [Fact]
        public void DefaultCalibrationFieldAndScaleFactorPerField()
        {
            _Sensor.SetDefaultCalibField(3);
            // 0x0030 is the field number 3 shifted left by four bits.
            Assert.Equal(0x0030, _Device.Eeprom[USER_REGISTER]);
            Assert.Equal(3, _Sensor.GetDefaultCalibField());
            Assert.Equal(250, _Sensor.GetScaleFactorFlow(2));
            // Field 5 and field -1 must both be rejected with an exception.
            Assert.Throws<Exception>(() => _Sensor.SetDefaultCalibField(5));
            Assert.Throws<Exception>(() => _Sensor.GetScaleFactorFlow(-1));
        }

        /// <summary>
        /// Each row gives resolution, interval and moving-average length for a filter time.
        /// Interval times length comes near the time: 6 * 833 = 4998 for 5000, 3 * 833 = 2499 for
        /// 2500 and 2 * 50 = 100 for 100. A time of 90000 gives 80 * 1000 = 80000, and times of 3
        /// and 0 keep a length of 1.
        /// </summary>
        [Theory]
        [InlineData(90000, 16, 80, 1000)]
        [InlineData(5000, 12, 6, 833)]
        [InlineData(2500, 11, 3, 833)]
        [InlineData(100, 10, 2, 50)]
        [InlineData(3, 11, 3, 1)]
        [InlineData(0, 10, 2, 1)]
        public void IntervalAndResolutionFromTheFilterTime(int filterTime, int resolution, int interval, int length)
        {
            ushort r, i, l;
            _Sensor.GetIntervalAndResolution(filterTime, out r, out i, out l);
            Assert.Equal(new[] { resolution, interval, length }, new int[] { r, i, l });
        }
    }
}
