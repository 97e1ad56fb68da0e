/*
 * Reads and writes the analog-output, digital-output and switch-threshold settings of a flow
 * sensor reached through a DeviceConnector, converting between raw EEPROM words and the scaled
 * values of the nested stAnalogSettings struct. ReadCurrentAnalogSettings raises the device to the
 * R&D access level and fills the private raw fields. It takes them from EEPROM when the settings
 * marker carries the magic high byte, or builds defaults otherwise. It then converts them with the
 * active field's scale factor and unit, and drops back to operator level. WriteSettings reverses
 * the conversion but scales with the factor, unit code and LUT maximum cached by the last read, so
 * a read must come first for its numbers to match the device. Per-field data sits in 768-word
 * blocks indexed by calibration field, the analog settings use fixed addresses, and the private
 * helpers never change the access level themselves.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Melmevan.SHDLC;
using SensorCable = Melmevan.SHDLC.SensorCable;

namespace SensorCable_GuiComponents
{
  //*** AnalogLiquiSensor ********************************************************
  [Description("Liquid Sensor Product (connected to sensor cable)")]
  public class AnalogLiquiSensor
  {
    // device password for the R&D access level
    const UInt64 RAndDAccessPassword = 0x0000000000000000UL;

    /// <summary>
    /// Value of stAnalogSettings.DigitalMode, the low four bits of the digital configuration word,
    /// that WriteSettings treats as volume-counter mode when deciding whether to warn about
    /// overlapping pulses.
    /// </summary>
    const int DigitalModeVolumeCounter = 2;

    // eeprom addresses of the analog/digital output settings
    static class CalibrationAreaFlowAnalog
    {
      /// <summary>
      /// Absolute address of the marker word: ReadCurrentAnalogSettings accepts the stored block
      /// only when its high byte equals SETTINGS_VALID_MAGIC, and takes the low byte as the
      /// settings version (WriteSettings stores 0xE702, version 2).
      /// </summary>
      public const UInt16 SETTINGS_VALID = 4058;
      public const UInt16 SETTINGS_VALID_MAGIC = 0xE700;
      /// <summary>
      /// First of 19 consecutive words, 4032 to 4050, mirrored by _AdvancedConfiguration; the block
      /// ends just below VLOWLIMIT at 4051.
      /// </summary>
      public const UInt16 ADVANCED_CONFIG_ADDRESS = 4032;
      public const UInt16 DIGITAL_CONFIGURATION = 4019;
      /// <summary>
      /// The 64-bit volume per pulse is split over VOLUME_PER_PULSE1 to 4, most significant word
      /// first.
      /// </summary>
      public const UInt16 VOLUME_PER_PULSE1 = 4020;
      public const UInt16 VOLUME_PER_PULSE2 = 4021;
      public const UInt16 VOLUME_PER_PULSE3 = 4022;
      public const UInt16 VOLUME_PER_PULSE4 = 4023;
      public const UInt16 PULSE_DURATION = 4024;
      public const UInt16 MOVING_AVERAGE_LENGTH = 4025;
      public const UInt16 VMIN = 4026;
      public const UInt16 ANALOG_CONFIGURATION = 4027;
      public const UInt16 MIN_FLOW = 4028;
      public const UInt16 MAX_FLOW = 4029;
      public const UInt16 VMAX = 4030;
      public const UInt16 VLIMIT = 4031;
      public const UInt16 VLOWLIMIT = 4051;
      /// <summary>
      /// The addresses from here to FLOW_UNIT are offsets inside a calibration field's block and
      /// are always added to field * CALIB_AREA_OFFSET, while the 40xx addresses above are used as
      /// absolute; the table spans 128 words, so field 1's table covers 1024 to 1151.
      /// </summary>
      public const UInt16 FLOW_LINEARIZATION_TABLE = 256;
      /// <summary>
      /// Per-field threshold pairs for the lower and upper switch; ReadCurrentAnalogSettings turns
      /// each pair into a switch point (their mean) and a hysteresis (their difference).
      /// </summary>
      public const UInt16 THRESHOLD_LHLOW = 690;
      public const UInt16 THRESHOLD_LHHIGH = 691;
      public const UInt16 THRESHOLD_HLLOW = 692;
      public const UInt16 THRESHOLD_HLHIGH = 693;
      public const UInt16 FLOW_SCALE_FACTOR = 694;
      public const UInt16 FLOW_UNIT = 695;
      /// <summary>
      /// Size of one calibration field's block; field n starts at n * 768, so field 4 begins at
      /// 3072.
      /// </summary>
      public const UInt16 CALIB_AREA_OFFSET = 768;
    }

    /// <summary>
    /// Supplies the device for every register and EEPROM call; the EEPROM calls go through a cast
    /// of Device to SensorCableFlowSensor.
    /// </summary>
    DeviceConnector _Connector;

    // settings stored in device
    stAnalogSettings _AnalogSettings;

    /// <summary>
    /// Raw marker word: magic high byte plus version low byte.
    /// </summary>
    UInt16 _SettingsValid;
    UInt16 _AnalogConfiguration;
    /// <summary>
    /// Flows at the analog output ends, stored as flow times _ScaleFactor in a signed 16-bit word;
    /// with a scale factor of 100, a raw 5000 means 50.0.
    /// </summary>
    Int16 _FlowAtVmin;
    Int16 _FlowAtVmax;
    /// <summary>
    /// Voltages are kept as the value times 1000, so the default 10000 reads back as 10.0 and 10500
    /// as 10.5.
    /// </summary>
    UInt16 _Vmin;
    UInt16 _Vmax;
    UInt16 _VLimit;
    UInt16 _VLowLimit;
    /// <summary>
    /// Number of samples averaged; ReadCurrentAnalogSettings caps it at 1000 and multiplies it by
    /// the measure interval to get FilterTime.
    /// </summary>
    UInt16 _MovingAverageLength;
    UInt16 _DigitalConfiguration;
    /// <summary>
    /// Threshold words of the active field, in raw scaled flow units.
    /// </summary>
    Int16 _ThresholdLHlow;
    Int16 _ThresholdLHhigh;
    Int16 _ThresholdHLlow;
    Int16 _ThresholdHLHigh;
    /// <summary>
    /// Calibration field whose thresholds, LUT range, scale factor and unit are loaded and written.
    /// </summary>
    UInt16 _activeCalibrationField;
    /// <summary>
    /// Volume per pulse multiplied by _ScaleFactor and by the millisecond factor of the unit's time
    /// denominator, held in 64 bits because the product can exceed 16 bits.
    /// </summary>
    Int64 _VolumePerPulse;
    UInt16 _PulseDuration;
    /// <summary>
    /// Never zero once GetScalefactorAndUnit has run, since it replaces a stored zero with 1; the
    /// conversions in ReadCurrentAnalogSettings divide by it.
    /// </summary>
    UInt16 _ScaleFactor;
    /// <summary>
    /// Packed unit code decoded by DecodeFlowUnit and GetBaseUnit.
    /// </summary>
    UInt16 _UnitCoding;
    UInt16 _EepromUserRegister;
    /// <summary>
    /// Largest and smallest signed entries of the active field's linearization table, in raw scaled
    /// flow units.
    /// </summary>
    Int16 _MaxLutValue;
    Int16 _MinLutValue;
    /// <summary>
    /// RAM copy of the 19 advanced-configuration words; index 5 packs the calibration field and
    /// resolution bits and index 17 holds the measure interval.
    /// </summary>
    UInt16[] _AdvancedConfiguration = new UInt16[19];

    /// <summary>
    /// Only stores the connector; no device traffic happens here, and the raw fields stay zero
    /// until ReadCurrentAnalogSettings runs.
    /// </summary>
    public AnalogLiquiSensor(DeviceConnector aConnector)
    {
      _Connector = aConnector;
    }

    //*** Methods ******************************************
    public int GetScaleFactorFlow(int aCalibrationField)
    {
      // Fields outside 0 to 4 throw before the access level is touched.
      if (aCalibrationField < 0 || aCalibrationField > 4)
      { throw new System.Exception("ScLiquiFlowSensorProduct.GetScaleFactorFlow: the calib"+
        " field is out of range [0...4].");
      }

      // Raised around the read and lowered again before returning, as in every public method here
      // that touches the EEPROM.
      _Connector.Device.SetAccessLevel(AccessLevels.R_and_D_Access_Level, true, RAndDAccessPassword);
      // FLOW_SCALE_FACTOR within that field's block. For example, field 4 reads address 3766.
      UInt16 lFlowScaleFactor = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(aCalibrationField * CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET +
        CalibrationAreaFlowAnalog.FLOW_SCALE_FACTOR));
      _Connector.Device.SetAccessLevel(AccessLevels.Operator_Access_Level, true, 0UL);

      return lFlowScaleFactor;
    }

    /// <summary>
    /// Stores the given field as the default in bits 4 to 6 of the user register word belonging to
    /// the liquid currently selected on the device.
    /// </summary>
    public void SetDefaultCalibField(int aCalibField)
    {
      if (aCalibField < 0 || aCalibField > 4)
      { throw new System.Exception("ScLiquiFlowSensorProduct.SetDefaultCalibField: the calib"+
        " field is out of range [0...4].");
      }

      _Connector.Device.SetAccessLevel(AccessLevels.R_and_D_Access_Level, true, RAndDAccessPassword);
      // The low three bits of the calibration setup register select the liquid, 0 to 7, and with
      // it the block whose word at offset 704 is the user register.
      int liquidNumber = _Connector.Device.ReadRegister(SensorCable.TitanRegister.CalibrationSetupRegister) & 0x07;
      UInt16 lEepromUserRegister = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(liquidNumber * CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET + 704));        // User Register
      // 0xff8f clears bits 4 to 6 and keeps the rest before the field is ORed in; a stored 0x1234
      // with field 4 becomes 0x1204 and then 0x1244.
      lEepromUserRegister &= 0xff8f;
      lEepromUserRegister |= (UInt16)(aCalibField << 4);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        (UInt16)(liquidNumber * CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET + 704), lEepromUserRegister);        // User Register
      _Connector.Device.SetAccessLevel(AccessLevels.Operator_Access_Level, true, 0UL);
    }


    /// <summary>
    /// Reads back what SetDefaultCalibField stores, bits 4 to 6 of the selected liquid's user
    /// register, so 0x1244 yields 4; three bits allow results up to 7, which are not checked here.
    /// </summary>
    public int GetDefaultCalibField()
    {
      _Connector.Device.SetAccessLevel(AccessLevels.R_and_D_Access_Level, true, RAndDAccessPassword);
      int liquidNumber = _Connector.Device.ReadRegister(SensorCable.TitanRegister.CalibrationSetupRegister) & 0x07;
      UInt16 lEepromUserRegister = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(liquidNumber * CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET + 704)); // User Register
      int lCalibField = ((lEepromUserRegister & 0x0070) >> 4);
      _Connector.Device.SetAccessLevel(AccessLevels.Operator_Access_Level, true, 0UL);

      return lCalibField;
    }

    /// <summary>
    /// Loads the raw settings into the private fields, then converts them into the returned struct,
    /// which is also cached for GetSavedAnalogSettings; with aGenerateDefault true the stored block
    /// is not consulted and defaults are built instead.
    /// </summary>
    public stAnalogSettings ReadCurrentAnalogSettings(bool aGenerateDefault)
    {

      _Connector.Device.SetAccessLevel(AccessLevels.R_and_D_Access_Level, true, RAndDAccessPassword);
      if (!aGenerateDefault)
      {
        // read the information, caution
        _SettingsValid = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(CalibrationAreaFlowAnalog.SETTINGS_VALID);
        // Only the high byte is compared with the magic; the low byte is the version that tells
        // GetValidSettings which words exist and which to default.
        if ((_SettingsValid & 0xff00) == CalibrationAreaFlowAnalog.SETTINGS_VALID_MAGIC)
        {
          _AnalogSettings.SettingValid = true;
          _AnalogSettings.SettingVersion = (byte)(_SettingsValid & 0x00FF);
          GetValidSettings((UInt16)(_SettingsValid & 0x00ff));
        }
        else
        {
          _AnalogSettings.SettingValid = false;
          _AnalogSettings.SettingVersion = 0;
          // Reached when the high byte is anything else, including the 0xAAAA that WriteSettings
          // writes before its other words.
          GetDefaultSettings();
        }
      }
      else
      {
        _AnalogSettings.SettingValid = false;
        GetDefaultSettings();
      }

      _AnalogSettings.Calibfield = _activeCalibrationField;
      _AnalogSettings.MeasureInterval = _AdvancedConfiguration[17];
      // The cap also changes the cached raw value, and equals the largest length
      // GetIntervalAndResolution produces (80000 / 80 = 1000).
      if (_MovingAverageLength > 1000) _MovingAverageLength = 1000;
      // FilterTime is interval times average length; interval 6 with length 833 gives 4998, which
      // WriteSettings maps back through GetIntervalAndResolution to interval 6 and length 833.
      _AnalogSettings.FilterTime = _AdvancedConfiguration[17] * _MovingAverageLength;
      _AnalogSettings.MovingAverageLength = _MovingAverageLength;
      _AnalogSettings.MeasureInterval = _AdvancedConfiguration[17];
      // Bits 5 to 7 of advanced word 5 hold resolution minus 9, giving 9 to 16; the default word
      // 0xD140 decodes to 11.
      _AnalogSettings.Resolution = ((_AdvancedConfiguration[5] >> 5) & 0x07) + 9;
      // Raw flows are divided by the scale factor; the LUT extremes give the meter's own flow
      // range.
      _AnalogSettings.AoutMinFlow = (double)_FlowAtVmin / _ScaleFactor;
      _AnalogSettings.AoutMaxFlow = (double)_FlowAtVmax / _ScaleFactor;
      _AnalogSettings.MinFlow = (double)_MinLutValue / _ScaleFactor;
      _AnalogSettings.MaxFlow = (double)_MaxLutValue / _ScaleFactor;
      _AnalogSettings.FlowUnit = DecodeFlowUnit(_UnitCoding);
      // The stored thousandths are turned back into voltages.
      _AnalogSettings.MinVoltage = _Vmin / 1000.0;
      _AnalogSettings.MaxVoltage = _Vmax / 1000.0;
      _AnalogSettings.LimitVoltage = _VLimit / 1000.0;
      _AnalogSettings.LowLimitVoltage = _VLowLimit / 1000.0;
      _AnalogSettings.FilteredAOut = (_AnalogConfiguration & 0x08) == 0x08;
      _AnalogSettings.DigitalMode = _DigitalConfiguration & 0x0f;
      _AnalogSettings.FilteredDOut = (_DigitalConfiguration & 0x40) == 0x40;
      // Each switch point is the mean of its two threshold words and its hysteresis their
      // difference, both divided by the scale factor; 7800 and 8200 at scale 100 give a switch at
      // 80 with hysteresis 4, the inverse of WriteSettings.
      _AnalogSettings.LowSwitch = ((_ThresholdHLlow + (double)_ThresholdLHlow) / 2) / _ScaleFactor;
      _AnalogSettings.UpSwitch = ((_ThresholdLHhigh + (double)_ThresholdHLHigh) / 2) / _ScaleFactor;
      _AnalogSettings.LowSwitchHyst = ((double)_ThresholdLHlow - (double)_ThresholdHLlow) / _ScaleFactor;
      _AnalogSettings.UpSwitchHyst = ((double)_ThresholdHLHigh - (double)_ThresholdLHhigh) / _ScaleFactor;
      string lVolumeUnit;
      double lFactor;
      // GetBaseUnit returns the flow unit without its time part and, in lFactor, the milliseconds
      // per that time unit, which the stored volume was multiplied by on write.
      lVolumeUnit = GetBaseUnit(_UnitCoding, out lFactor);
      _AnalogSettings.VolumeUnit = lVolumeUnit;
      // Example: raw 3,000,000 at scale 100 with a per-minute unit (factor 60000) reads back as
      // 0.5.
      _AnalogSettings.VolumePerPulse = ((double)_VolumePerPulse) / _ScaleFactor / lFactor;
      _AnalogSettings.Pulsewith = _PulseDuration;
      _AnalogSettings.IgnoreNegValues = (_DigitalConfiguration & 0x20) == 0x20;

      _Connector.Device.SetAccessLevel(AccessLevels.Operator_Access_Level, true, 0UL);

      return _AnalogSettings;
    }

    /// <summary>
    /// Returns the struct from the last read or write without touching the device; before either
    /// call it is the all-default struct.
    /// </summary>
    public stAnalogSettings GetSavedAnalogSettings()
    {
      return _AnalogSettings;
    }

    /// <summary>
    /// Scale factor cached by the last read; zero before any read.
    /// </summary>
    public UInt16 GetSavedScalefactor()
    {
      return _ScaleFactor;
    }



    /// <summary>
    /// Validates the struct, converts it to raw words and writes them; range errors throw before
    /// any device access, while warnings only show message boxes and the write goes on.
    /// </summary>
    public void WriteSettings(stAnalogSettings aAnalogSettings)
    {
      // The 0.4 margin lets values just past the Int16 limits through because the later cast
      // truncates them back into range; at scale 100 a flow of -400 gives -40000 and throws.
      if (aAnalogSettings.AoutMinFlow * _ScaleFactor < Int16.MinValue - .4)
        throw new Exception("Error in ‘Analog Output’ configuration:\n‘Flow at 0V’ is out of" +
                            " range. Please make sure the ‘Flow at Vmin/Imin’ is larger than" +
                            " or equal to the flow meter’s minimum flow rate.");
      if (aAnalogSettings.AoutMaxFlow * _ScaleFactor > Int16.MaxValue + .4)
        throw new Exception("Error in ‘Analog Output’ configuration:\n‘Flow at 10V’ is out of" +
                            " range. Please make sure the ‘Flow at Vmax/Imax’ is lower than" +
                            " or equal to the flow meter’s maximum flow rate.");
      // Both voltage checks warn but still accept the settings.
      if (aAnalogSettings.MinVoltage < aAnalogSettings.LowLimitVoltage)
      {
        MessageBox.Show("Warning on ‘Analog output’ configuration:\n" +
                        "'Voltage/Current output low limit' larger than 'voltage Vmin/Imin'.",
                        "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }

      if (aAnalogSettings.MaxVoltage > aAnalogSettings.LimitVoltage)
      {
        MessageBox.Show("Warning on ‘Analog output’ configuration:\n" +
                        "'Voltage/Current output limit' lower than 'voltage Vmax/Imax'.",
                        "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }

      string lVolumeUnit;
      double lFactor;
      lVolumeUnit = GetBaseUnit(_UnitCoding, out lFactor);
      UInt16 lResolution;

      // Volume per pulse divided by the maximum flow is the time one pulse takes at full flow, in
      // the unit's time base, and lFactor turns it into milliseconds: 0.5 per pulse at a maximum
      // of 100 per minute is 0.005 min, or 300 ms.
      double lMaxValFlowMeter = aAnalogSettings.VolumePerPulse /
        (_MaxLutValue / (double)_ScaleFactor);

      // The pulse-duration test takes precedence: when the pulse is longer than that time the
      // measure-interval test is skipped, and either warning appears only in volume-counter mode.
      if (lMaxValFlowMeter * lFactor < aAnalogSettings.Pulsewith)
      {
        if (aAnalogSettings.DigitalMode == DigitalModeVolumeCounter)
          MessageBox.Show("Warning on ‘Volume Counter’ configuration:\n" +
                          "Flow at the flow meter’s maximum flow rate may lead to overlapping" +
                          " volume counter pulses at the given ‘Pulse Duration’. Please increase" +
                          " the value for ‘Volume per Pulse’ or decrease the ‘Pulse Duration’.",
                          "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
      else if (lMaxValFlowMeter * lFactor <= aAnalogSettings.MeasureInterval &&
          aAnalogSettings.DigitalMode == DigitalModeVolumeCounter)
      {
        MessageBox.Show("Warning on ‘Volume Counter’ configuration:\n" +
                        "Flow at the flow meter’s maximum flow rate may lead to overlapping" +
                        " volume counter pulses at the given ‘Measurement Interval’. Please" +
                        " increase the value for ‘Volume per Pulse’ or decrease the ‘Measurement" +
                        " Interval’ in the ‘Measurement’ configuration.",
                        "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
      // Lets the window process messages pending after the dialogs before the EEPROM writes start.
      Application.DoEvents();

      int i;
      // All 19 advanced words are cleared, so only indices 5 and 17 carry values and the rest are
      // written as zero.
      for (i = 0; i < 19; i++)
      {
        _AdvancedConfiguration[i] = 0;
      }
      // Turns the filter time into resolution, sampling interval (stored as advanced word 17) and
      // average length; 5000 gives resolution 12, interval 6 and length 833.
      GetIntervalAndResolution(aAnalogSettings.FilterTime, out lResolution,
        out _AdvancedConfiguration[17],
        out _MovingAverageLength);
      // Packs the field into the low bits and resolution minus 9 into bits 5 to 7; for fields 0 to
      // 4 bit 11 stays clear, so a later GetValidSettings takes the field from the user register
      // written below.
      _AdvancedConfiguration[5] = (UInt16)(0xf100 | (UInt16)aAnalogSettings.Calibfield |
        (UInt16)((lResolution - 9) << 5));
      // settings version 2
      _SettingsValid = (UInt16)(CalibrationAreaFlowAnalog.SETTINGS_VALID_MAGIC | 0x0002);
      // Only the filter flag 0x08 is set; every other bit of the analog configuration word is
      // written as zero.
      _AnalogConfiguration = 0;
      if (aAnalogSettings.FilteredAOut) _AnalogConfiguration |= 0x0008;
      // The cast truncates toward zero, so 12.345 at scale 100 stores 1234.
      _FlowAtVmin = (Int16)(aAnalogSettings.AoutMinFlow * _ScaleFactor);
      _FlowAtVmax = (Int16)(aAnalogSettings.AoutMaxFlow * _ScaleFactor);
      // A voltage of 10.5 becomes 10500.
      _Vmin = (UInt16)(aAnalogSettings.MinVoltage * 1000);
      _Vmax = (UInt16)(aAnalogSettings.MaxVoltage * 1000);
      _VLimit = (UInt16)(aAnalogSettings.LimitVoltage * 1000);
      _VLowLimit = (UInt16)(aAnalogSettings.LowLimitVoltage * 1000);

      // Mode in bits 0 to 3, ignore-negative flag 0x20 and filter flag 0x40, matching the decoding
      // in ReadCurrentAnalogSettings.
      _DigitalConfiguration = (UInt16)(aAnalogSettings.DigitalMode & 0x000F);
      if (aAnalogSettings.IgnoreNegValues) _DigitalConfiguration |= 0x0020;
      if (aAnalogSettings.FilteredDOut) _DigitalConfiguration |= 0x0040;
      // Inverse of the read conversion: 0.5 at scale 100 with factor 60000 gives 3,000,000.
      _VolumePerPulse = (Int64)(aAnalogSettings.VolumePerPulse * _ScaleFactor * lFactor);
      _PulseDuration = aAnalogSettings.Pulsewith;

      // _ThresholdLHlow sits half a hysteresis above LowSwitch and _ThresholdHLlow half below, and
      // adding 0.5 before the cast rounds positive values to nearest; LowSwitch 80 with hysteresis
      // 4 at scale 100 gives 8200 and 7800.
      _ThresholdLHlow = (Int16)((aAnalogSettings.LowSwitch +
        aAnalogSettings.LowSwitchHyst / 2.0) * _ScaleFactor + 0.5);
      // For the upper switch the order flips: _ThresholdLHhigh lies half a hysteresis below
      // UpSwitch and _ThresholdHLHigh half above.
      _ThresholdLHhigh = (Int16)((aAnalogSettings.UpSwitch -
        aAnalogSettings.UpSwitchHyst / 2.0) * _ScaleFactor + 0.5);
      _ThresholdHLlow = (Int16)((aAnalogSettings.LowSwitch -
        aAnalogSettings.LowSwitchHyst / 2.0) * _ScaleFactor + 0.5);
      _ThresholdHLHigh = (Int16)((aAnalogSettings.UpSwitch +
        aAnalogSettings.UpSwitchHyst / 2.0) * _ScaleFactor + 0.5);
      _activeCalibrationField = (UInt16)aAnalogSettings.Calibfield;

      // Everything above ran without device traffic; from here the R&D level is held, and the
      // marker is first overwritten with 0xAAAA, whose high byte is not the magic, so a read
      // before the final marker write treats the block as invalid.
      _Connector.Device.SetAccessLevel(AccessLevels.R_and_D_Access_Level, true, RAndDAccessPassword);

      // write setting valid mark
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.SETTINGS_VALID, 0xAAAA);

      // update User Register in eeprom
      int liquidNumber = _Connector.Device.ReadRegister(SensorCable.TitanRegister.CalibrationSetupRegister) & 0x07;
      UInt16 lEepromUserRegister = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(liquidNumber * CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET + 704));        // User Register
      // Same read-modify-write as SetDefaultCalibField, storing the active field in bits 4 to 6 of
      // the selected liquid's user register.
      lEepromUserRegister &= 0xff8f;
      lEepromUserRegister |= (UInt16)(_activeCalibrationField << 4);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        (UInt16)(liquidNumber * CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET + 704), lEepromUserRegister);        // User Register

      // update Advanced Configuration in eeprom
      UInt16 lAdvancedConfiguration = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(liquidNumber * CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET + 705));        // Advanced Configuration
      // 0xf1ff clears bits 9 to 11 of the liquid block's word at offset 705 and keeps the rest;
      // they then take resolution minus 9, so resolution 12 sets 0x0600.
      lAdvancedConfiguration &= 0xf1ff;
      lAdvancedConfiguration |= (UInt16)((lResolution - 9) << 9);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        (UInt16)(liquidNumber * CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET + 705), lAdvancedConfiguration);

      // Writes the RAM copy to 4032 to 4050, then the fixed-address words, then the active field's
      // thresholds; the 64-bit volume goes out as four words from bits 48 down to bits 0, so
      // 3,000,000 (0x2DC6C0) stores 0, 0, 0x002D and 0xC6C0.
      for (UInt16 i1 = 0; i1 < 19; i1++)
      {
        ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
          (UInt16)(CalibrationAreaFlowAnalog.ADVANCED_CONFIG_ADDRESS + i1),
          _AdvancedConfiguration[i1]);
      }
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.ANALOG_CONFIGURATION, _AnalogConfiguration);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.MIN_FLOW, (UInt16)_FlowAtVmin);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.MAX_FLOW, (UInt16)_FlowAtVmax);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.VMIN, _Vmin);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.VMAX, _Vmax);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.VLIMIT, _VLimit);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.VLOWLIMIT, _VLowLimit);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.MOVING_AVERAGE_LENGTH, _MovingAverageLength);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.DIGITAL_CONFIGURATION, _DigitalConfiguration);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.VOLUME_PER_PULSE1, (UInt16)(_VolumePerPulse >> 48));
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.VOLUME_PER_PULSE2, (UInt16)(_VolumePerPulse >> 32));
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.VOLUME_PER_PULSE3, (UInt16)(_VolumePerPulse >> 16));
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.VOLUME_PER_PULSE4, (UInt16)(_VolumePerPulse));
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.PULSE_DURATION, _PulseDuration);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        (UInt16)(CalibrationAreaFlowAnalog.THRESHOLD_LHLOW +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * _activeCalibrationField),
        (UInt16)_ThresholdLHlow);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        (UInt16)(CalibrationAreaFlowAnalog.THRESHOLD_LHHIGH +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * _activeCalibrationField),
        (UInt16)_ThresholdLHhigh);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        (UInt16)(CalibrationAreaFlowAnalog.THRESHOLD_HLLOW +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * _activeCalibrationField),
        (UInt16)_ThresholdHLlow);
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        (UInt16)(CalibrationAreaFlowAnalog.THRESHOLD_HLHIGH +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * _activeCalibrationField),
        (UInt16)_ThresholdHLHigh);

      // write setting valid mark
      ((SensorCable.SensorCableFlowSensor)_Connector.Device).WriteEeprom(
        CalibrationAreaFlowAnalog.SETTINGS_VALID, _SettingsValid);
      // The marker with magic and version 2 is written last, just above, so the block reads as
      // valid only after all the other writes have completed.
      _Connector.Device.SetAccessLevel(AccessLevels.Operator_Access_Level, true, 0UL);

      // The argument is cached as given rather than rebuilt from the rounded raw words, so
      // GetSavedAnalogSettings can differ slightly from a fresh read (FilterTime 5000 reads back
      // as 4998).
      _AnalogSettings = aAnalogSettings;
    }

    /// <summary>
    /// Builds raw defaults for the field named in the selected liquid's user register; called only
    /// from ReadCurrentAnalogSettings while it holds the R&amp;D level.
    /// </summary>
    void GetDefaultSettings()
    {

      int liquidNumber = _Connector.Device.ReadRegister(SensorCable.TitanRegister.CalibrationSetupRegister) & 0x07;
      _EepromUserRegister = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(liquidNumber * CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET + 704));        // User Register
      UInt16 lCalibField = (UInt16)((_EepromUserRegister & 0x70) >> 4);

      for (int i = 0; i < 19; i++)
      {
        _AdvancedConfiguration[i] = 0;
      }
      // Word 5 gets the field in its low bits and resolution bits that decode to 11, and word 17
      // becomes 3, the interval-3, resolution-11 pair GetIntervalAndResolution returns for a
      // filter time of 3.
      _AdvancedConfiguration[5] = (UInt16)(0xD140 | lCalibField);
      _AdvancedConfiguration[17] = 3;

      _AnalogConfiguration = 0x0000;
      // Runs before the defaults below because it fills _MinLutValue, _MaxLutValue, _ScaleFactor
      // and _UnitCoding; the analog range then defaults to the LUT extremes.
      GetCalibfieldData(lCalibField);
      _FlowAtVmin = _MinLutValue;
      _FlowAtVmax = _MaxLutValue;
      _Vmin = 0;
      _Vmax = 10000;
      _VLimit = 10500;
      _VLowLimit = 0;
      _MovingAverageLength = 1;
      _DigitalConfiguration = 0x0000;
      _VolumePerPulse = 130000;
      _PulseDuration = 0x0000;
      // At scale 100, 8400 and 7600 read back as a low switch at 80 with hysteresis 8, and the
      // upper pair at Int16.MaxValue gives UpSwitch 327.67 with hysteresis 0.
      _ThresholdLHlow = 84 * 100;
      _ThresholdLHhigh = 32767;
      _ThresholdHLlow = 76 * 100;
      _ThresholdHLHigh = 32767;
      _activeCalibrationField = lCalibField;
    }

    /// <summary>
    /// Loads every raw value of a valid block from EEPROM; version 0 defaults Vmin, Vmax, both
    /// limits and the average length, version 1 reads Vmax, the upper limit and the average length,
    /// and version 2 or higher also reads Vmin and the low limit.
    /// </summary>
    void GetValidSettings(UInt16 aSettingVersion)
    {
      UInt16 i;
      for (i = 0; i < 19; i++)
      {
        _AdvancedConfiguration[i] = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
          (UInt16)(CalibrationAreaFlowAnalog.ADVANCED_CONFIG_ADDRESS + i));
      }

      int liquidNumber = _Connector.Device.ReadRegister(SensorCable.TitanRegister.CalibrationSetupRegister) & 0x07;
      _EepromUserRegister = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(liquidNumber * CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET + 704));        // User Register
      int lCalibField = (_EepromUserRegister & 0x0070) >> 4;

      // Bit 11 of advanced word 5 selects the active field's source: when set, the two low bits of
      // that word; otherwise bits 4 to 6 of the user register.
      if ((_AdvancedConfiguration[5] & 0x0800) != 0)
      {
        _activeCalibrationField = (UInt16)(_AdvancedConfiguration[5] & 0x0003);
      }
      else
      {
        _activeCalibrationField = (UInt16)lCalibField;
      }

      _AnalogConfiguration = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        CalibrationAreaFlowAnalog.ANALOG_CONFIGURATION);
      _FlowAtVmin = (Int16)((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        CalibrationAreaFlowAnalog.MIN_FLOW);
      _FlowAtVmax = (Int16)((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        CalibrationAreaFlowAnalog.MAX_FLOW);
      if (aSettingVersion >= 2)
      {
        _Vmin = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        CalibrationAreaFlowAnalog.VMIN);
      }
      else
      {
        _Vmin = 0;
      }

      if (aSettingVersion >= 1)
      {
        _Vmax = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
          CalibrationAreaFlowAnalog.VMAX);
      }
      else
      {
        _Vmax = 10000;
      }

      if (aSettingVersion >= 1)
      {
        _VLimit = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
          CalibrationAreaFlowAnalog.VLIMIT);
      }
      else
      {
        _VLimit = 10500;
      }

      if (aSettingVersion >= 2)
      {
        _VLowLimit = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
          CalibrationAreaFlowAnalog.VLOWLIMIT);
      }
      else
      {
        _VLowLimit = 0;
      }

      if (aSettingVersion >= 1)
      {
        _MovingAverageLength = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
          CalibrationAreaFlowAnalog.MOVING_AVERAGE_LENGTH);
      }
      else
      {
        _MovingAverageLength = 1;
      }

      _DigitalConfiguration = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        CalibrationAreaFlowAnalog.DIGITAL_CONFIGURATION);

      _VolumePerPulse = 0;
      // The four words are reassembled most significant first; since each is read as UInt16, none
      // is sign-extended before the shift.
      _VolumePerPulse |= ((Int64)(((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        CalibrationAreaFlowAnalog.VOLUME_PER_PULSE1))) << 48;
      _VolumePerPulse |= ((Int64)(((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        CalibrationAreaFlowAnalog.VOLUME_PER_PULSE2))) << 32;
      _VolumePerPulse |= ((Int64)(((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        CalibrationAreaFlowAnalog.VOLUME_PER_PULSE3))) << 16;
      _VolumePerPulse |= ((Int64)(((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        CalibrationAreaFlowAnalog.VOLUME_PER_PULSE4)));

      _PulseDuration = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        CalibrationAreaFlowAnalog.PULSE_DURATION);
      // Thresholds come from the active field's block, so _activeCalibrationField has to be
      // settled before these reads.
      _ThresholdLHlow = (Int16)(((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(CalibrationAreaFlowAnalog.THRESHOLD_LHLOW +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * _activeCalibrationField)));
      _ThresholdLHhigh = (Int16)(((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(CalibrationAreaFlowAnalog.THRESHOLD_LHHIGH +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * _activeCalibrationField)));
      _ThresholdHLlow = (Int16)(((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(CalibrationAreaFlowAnalog.THRESHOLD_HLLOW +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * _activeCalibrationField)));
      _ThresholdHLHigh = (Int16)(((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(CalibrationAreaFlowAnalog.THRESHOLD_HLHIGH +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * _activeCalibrationField)));

      // get MinValue and MaxValue from LUT and Scalefactor
      GetMinMaxFromLUT(_activeCalibrationField, out _MinLutValue, out _MaxLutValue);
      // The LUT range, scale factor and unit also come from the active field and feed the
      // conversions in ReadCurrentAnalogSettings.
      GetScalefactorAndUnit(_activeCalibrationField, out _ScaleFactor, out _UnitCoding);
    }

    /// <summary>
    /// Loads the LUT range, scale factor and unit for the given field, and the analog flow range
    /// and thresholds either from EEPROM when the marker is valid or from fixed values otherwise.
    /// </summary>
    void GetCalibfieldData(UInt16 aCalibfield)
    {
      UInt16 cSettingsValid = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        CalibrationAreaFlowAnalog.SETTINGS_VALID);

      // get MinValue and MaxValue from LUT and Scalefactor
      GetMinMaxFromLUT(aCalibfield, out _MinLutValue, out _MaxLutValue);
      GetScalefactorAndUnit(aCalibfield, out _ScaleFactor, out _UnitCoding);

      // Same magic test as ReadCurrentAnalogSettings; the version byte plays no part here.
      if ((cSettingsValid & 0xff00) == CalibrationAreaFlowAnalog.SETTINGS_VALID_MAGIC)
      {
        _FlowAtVmin = (Int16)((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
          CalibrationAreaFlowAnalog.MIN_FLOW);
        _FlowAtVmax = (Int16)((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
          CalibrationAreaFlowAnalog.MAX_FLOW);
        _ThresholdLHlow = (Int16)(((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
          (UInt16)(CalibrationAreaFlowAnalog.THRESHOLD_LHLOW +
          CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * aCalibfield)));
        _ThresholdLHhigh = (Int16)(((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
          (UInt16)(CalibrationAreaFlowAnalog.THRESHOLD_LHHIGH +
          CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * aCalibfield)));
        _ThresholdHLlow = (Int16)(((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
          (UInt16)(CalibrationAreaFlowAnalog.THRESHOLD_HLLOW +
          CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * aCalibfield)));
        _ThresholdHLHigh = (Int16)(((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
          (UInt16)(CalibrationAreaFlowAnalog.THRESHOLD_HLHIGH +
          CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * aCalibfield)));
      }
      else
      {
        // Without a valid block the analog range spans the LUT extremes and the low switch
        // thresholds are 8100 and 7900.
        _FlowAtVmin = _MinLutValue;
        _FlowAtVmax = _MaxLutValue;

        _ThresholdLHlow = 81 * 100;
        _ThresholdLHhigh = 32767;
        _ThresholdHLlow = 79 * 100;
        _ThresholdHLHigh = 32767;
      }
    }

    /// <summary>
    /// Scans the field's 128-word linearization table, one EEPROM read per word, and returns its
    /// smallest and largest entries; the first entry seeds both, so a one-valued table gives equal
    /// results.
    /// </summary>
    void GetMinMaxFromLUT(UInt16 aCalibField, out Int16 oMinValue, out Int16 oMaxValue)
    {

      UInt16 Value = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(CalibrationAreaFlowAnalog.FLOW_LINEARIZATION_TABLE +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * aCalibField));
      // Words are read as signed 16-bit, so 0xFFFF counts as -1 in the comparisons.
      oMinValue = (Int16)Value;
      oMaxValue = oMinValue;

      for (UInt16 i = (UInt16)(CalibrationAreaFlowAnalog.FLOW_LINEARIZATION_TABLE + 1 +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * aCalibField);
        i < (CalibrationAreaFlowAnalog.FLOW_LINEARIZATION_TABLE + 128 +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * aCalibField); i++)
      {
        Value = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(i);
        if ((Int16)Value > oMaxValue) oMaxValue = (Int16)Value;
        if ((Int16)Value < oMinValue) oMinValue = (Int16)Value;
      }
    }

    /// <summary>
    /// Reads the scale factor and unit code from the field's block; a stored zero becomes 1, so the
    /// later divisions by _ScaleFactor never divide by zero.
    /// </summary>
    void GetScalefactorAndUnit(UInt16 aCalibField, out UInt16 oScaleFactor, out UInt16 oUnit)
    {
      oScaleFactor = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(CalibrationAreaFlowAnalog.FLOW_SCALE_FACTOR +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * aCalibField));
      if (oScaleFactor == 0) oScaleFactor = 1;
      oUnit = ((SensorCable.SensorCableFlowSensor)_Connector.Device).ReadEeprom(
        (UInt16)(CalibrationAreaFlowAnalog.FLOW_UNIT +
        CalibrationAreaFlowAnalog.CALIB_AREA_OFFSET * aCalibField));
    }

    /// <summary>
    /// Unpacks the unit code: bits 0 to 3 index the prefix, bits 8 to 12 the numerator and bits 4
    /// to 7 the time denominator, and each mask keeps its index inside its 16- or 32-entry table;
    /// 0x0845 builds "m" + "l" + "/min".
    /// </summary>
    string DecodeFlowUnit(UInt16 aUnit)
    {
      int lPrefixVal, lDenVal, lNumVal;

      string lFlowUnits = null;

      string[] lPrefix = { "x", "x", "x", "n", "u", "m", "c", "d", "", "-", "h", "k",
      "M", "G", "x", "x" };
      string[] lDenominator = { "", "us", "ms", "s", "min", "h", "day", "x", "x",
      "x", "x", "x", "x", "x", "x", "x" };
      string[] lNumerator = { "ln", "sl", "sl", "sl", "x", "x", "x", "x", "l", "g", "x",
      "x",
        "x", "x", "x", "x", "Pa", "bar", "mH2O", "inH2O", "x", "x", "x", "x", "x", "x", "x", "x",
        "x", "x", "x", "x" };

      lPrefixVal = aUnit & 0x000F;
      lFlowUnits = lPrefix[lPrefixVal];
      lNumVal = (aUnit & 0x1F00) >> 8;
      lFlowUnits += lNumerator[lNumVal];
      lDenVal = (aUnit & 0x00F0) >> 4;
      // Denominator index 0 is empty and adds no slash, so 0x0805 decodes to "ml".
      if (lDenominator[lDenVal] != "")
      {
        lFlowUnits += "/" + lDenominator[lDenVal];
      }

      // in case of errors, create empty string
      if (lPrefix[lPrefixVal] == "x" || lNumerator[lNumVal] == "x" || lDenominator[lDenVal]
        == "x")
      {
        // An "x" entry from any of the three tables marks an undefined code, and the whole unit
        // becomes empty.
        return "";
      }
      else
      {
        return lFlowUnits;
      }
    }

    /// <summary>
    /// Returns prefix plus numerator only, and through oFactor the milliseconds per time unit of
    /// the denominator; 0x0845 gives "ml" and 60000, while denominator index 0 or an undefined one
    /// gives a factor of 1.
    /// </summary>
    string GetBaseUnit(UInt16 aUnit, out double oFactor)
    {
      int lPrefixVal, lDenVal, lNumVal;
      string lFlowUnits = null;

      string[] lPrefix = { "x", "x", "x", "n", "u", "m", "c", "d", "", "-", "h", "k",
      "M", "G", "x", "x" };
      string[] lDenominator = { "", "us", "ms", "s", "min", "h", "day", "x", "x",
      "x", "x", "x", "x", "x", "x", "x" };
      // milliseconds per time unit of the denominator: -, us, ms, s, min, h, day
      double[] lMillisecondsPerTimeUnit = new double[] { 1.00, 0.001, 1.0, 1000.0, 60000.0, 3600000.0,
        86400000.0, 1.0, 1.0, 1.0, 1.0, 1.0,
        1.0, 1.0, 1.0, 1.0
      };
      string[] lNumerator = { "ln", "sl", "sl", "sl", "x", "x", "x", "x", "l", "g", "x",
      "x",
        "x", "x", "x", "x", "Pa", "bar", "mH2O", "inH2O", "x", "x", "x", "x", "x", "x", "x", "x",
        "x", "x", "x", "x" };

      lPrefixVal = aUnit & 0x000F;
      lFlowUnits = lPrefix[lPrefixVal];
      lNumVal = (aUnit & 0x1F00) >> 8;
      lFlowUnits += lNumerator[lNumVal];
      lDenVal = (aUnit & 0x00F0) >> 4;
      // oFactor is set before the validity check, so it has a value even when the unit string
      // comes back empty.
      oFactor = lMillisecondsPerTimeUnit[lDenVal];

      // in case of errors, create empty string
      if (lPrefix[lPrefixVal] == "x" || lNumerator[lNumVal] == "x")
      {
        return "";
      }
      else
      {
        return lFlowUnits;
      }
    }

    //*** GetIntervalAndResolution ************************************************
    // sets resolution and sample time according to filter time constant
    // Warning: this function has to set samplingTime and movingAverageLength
    public void GetIntervalAndResolution(int aFilterTimeConstant, out UInt16 oResolution,
      out UInt16 oSamplingTime, out UInt16 oMovingAverageLength)
    {
      // Above 80000 the filter time is clamped; each range below picks a fixed resolution and
      // sampling interval and divides the filter time by the interval, so every branch yields an
      // average length of at most 1000 (40000 / 40, 3000 / 3, 2000 / 2).
      if (aFilterTimeConstant > 80000) aFilterTimeConstant = 80000;

      if (aFilterTimeConstant > 40000)
      {
        oResolution = 16;
        oSamplingTime = 80;
        oMovingAverageLength = (UInt16)(aFilterTimeConstant / oSamplingTime);
        return;
      }
      if (aFilterTimeConstant > 20000)
      {
        oResolution = 15;
        oSamplingTime = 40;
        oMovingAverageLength = (UInt16)(aFilterTimeConstant / oSamplingTime);
        return;
      }
      if (aFilterTimeConstant > 10000)
      {
        oResolution = 14;
        oSamplingTime = 20;
        oMovingAverageLength = (UInt16)(aFilterTimeConstant / oSamplingTime);
        return;
      }

      if (aFilterTimeConstant > 6000)
      {
        oResolution = 13;
        oSamplingTime = 10;
        oMovingAverageLength = (UInt16)(aFilterTimeConstant / oSamplingTime);
        return;
      }

      if (aFilterTimeConstant > 3000)
      {
        oResolution = 12;
        oSamplingTime = 6;
        oMovingAverageLength = (UInt16)(aFilterTimeConstant / oSamplingTime);
        return;
      }

      if (aFilterTimeConstant > 2000)
      {
        oResolution = 11;
        oSamplingTime = 3;
        oMovingAverageLength = (UInt16)(aFilterTimeConstant / oSamplingTime);
        return;
      }

      // From 4 to 2000 the finest setting is used; 2000 gives length 1000 and 5 gives 2, integer
      // division dropping the remainder.
      if (aFilterTimeConstant >= 4)
      {
        oResolution = 10;
        oSamplingTime = 2;
        oMovingAverageLength = (UInt16)(aFilterTimeConstant / oSamplingTime);
        return;
      }

      // Exactly 3 uses interval 3 with no averaging; 2 or less, including zero and negative
      // values, falls through to interval 2 and length 1.
      if (aFilterTimeConstant == 3)
      {
        oResolution = 11;
        oSamplingTime = 3;
        oMovingAverageLength = 1;
        return;
      }

      // set to standard values
      oResolution = 10;
      oSamplingTime = 2;
      oMovingAverageLength = 1;
    }

    //*** stAnalogSettings ****************************************************
    public struct stAnalogSettings
    {
      /// <summary>
      /// Set only by ReadCurrentAnalogSettings; true when the marker carried the magic.
      /// </summary>
      public bool SettingValid;
      public byte SettingVersion;

      /// <summary>
      /// Calibration field 0 to 4; WriteSettings packs it into advanced word 5 and into the user
      /// register.
      /// </summary>
      public int Calibfield;
      /// <summary>
      /// Sampling interval copied from advanced word 17; WriteSettings uses it only for the overlap
      /// warning.
      /// </summary>
      public int MeasureInterval;
      /// <summary>
      /// Decoded from advanced word 5 as 9 to 16; WriteSettings derives the resolution from
      /// FilterTime instead of reading this.
      /// </summary>
      public int Resolution;
      public int MovingAverageLength;
      /// <summary>
      /// Interval times average length on read; on write it is the only input for interval, length
      /// and resolution.
      /// </summary>
      public int FilterTime;
      /// <summary>
      /// Flows in the sensor's flow unit: raw values divided by the scale factor.
      /// </summary>
      public double AoutMinFlow;
      public double AoutMaxFlow;
      public double MinFlow;
      public double MaxFlow;
      public string FlowUnit;
      /// <summary>
      /// Voltages as the stored thousandths divided by 1000.
      /// </summary>
      public double MinVoltage;
      public double MaxVoltage;
      public double LimitVoltage;
      public double LowLimitVoltage;
      public bool FilteredAOut;
      /// <summary>
      /// Low four bits of the digital configuration; 2 is volume-counter mode.
      /// </summary>
      public int DigitalMode;
      public bool FilteredDOut;
      /// <summary>
      /// Switch points and their hysteresis widths, in flow units.
      /// </summary>
      public double LowSwitch;
      public double UpSwitch;
      public double LowSwitchHyst;
      public double UpSwitchHyst;
      /// <summary>
      /// In VolumeUnit; scaled on write by the scale factor and the millisecond factor of the
      /// unit's time denominator.
      /// </summary>
      public double VolumePerPulse;
      public string VolumeUnit;
      /// <summary>
      /// Stored unscaled; WriteSettings compares it with the time one pulse takes at maximum flow.
      /// </summary>
      public UInt16 Pulsewith;
      public bool IgnoreNegValues;
    }
  }

}
