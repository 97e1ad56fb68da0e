/*
 * Drives one flow sensor on an SHDLC sensor cable. Each instance method forwards to a native
 * SensorCableDllAdapter call, using the connection's port handle and this sensor's slave address.
 * The static helpers instead make one broadcast call and then one follow-up call per listed
 * address, collecting each status in dictionaries keyed by address. GetFlow relies on
 * InitializeFlowReference having run, because that method fills _signed, _scaleFactor and _offset
 * and starts continuous measurement. The role methods GetFlow, GetDifferentialPressure,
 * GetTemperature and GetSerialNumber catch every exception, store it for GetError and report
 * progress through the shared _driverState field.
 */
using System;
using Melmevan.Calc;
using System.Threading;
using DeviceDriverRoles;
using DevDriverState = DeviceDriverRoles.DevDriverState;
using System.Text;
using System.Collections.Generic;

namespace Melmevan.SHDLC.SensorCable
{
    /// <summary>
    /// An abstract sensor-cable device. Derived sensor types complete it by supplying
    /// ReadChipSerialNumber, SetLutIndex and ReadWholeEeprom. Every other member talks to the
    /// sensor through the connection and slave address held by the base class.
    /// </summary>
    public abstract class SensorCableFlowSensor : SensorCableDevice, IGetFlow, IDisposable, ISetLutIndex, IGetTemperature, IGetSerialNumber, IGetDifferentialPressure, IDeviceRole, ISensorCableFlowSensor
    {
        //Fields
        #region private variables
        private Exception _error;
        /// <summary>
        /// Chooses between the signed and unsigned continuous read in GetFlow. It stays false until
        /// InitializeFlowReference sets it, and that method sets it true only for signed,
        /// linearized data.
        /// </summary>
        private bool _signed;
        /// <summary>
        /// Multiplier that GetFlow applies to the offset-corrected raw count.
        /// InitializeFlowReference sets it to the unit conversion factor divided by the sensor's
        /// ScaleFactor; before that call it is 0.
        /// </summary>
        protected double _scaleFactor;
        /// <summary>
        /// Raw count that GetFlow subtracts before scaling. InitializeFlowReference copies it from
        /// Offset, and being protected it can also be set by derived classes.
        /// </summary>
        protected double _offset;
        #endregion
        #region private variables DevDriverState
        /// <summary>
        /// Progress flag shared by the role methods. Each of them sets Pending on entry, then
        /// Complete or Error on exit. It starts as None and GetDriverState reports it.
        /// </summary>
        private DevDriverState _driverState = DevDriverState.None;
        #endregion

        //Constructor
        protected SensorCableFlowSensor(ShdlcConnection aConnection, int aSlaveAddr) : base(aConnection, aSlaveAddr)
        {
            
        }

        //Methods
        #region protected read and write register
        /// <summary>
        /// Reads a sensor register.
        /// </summary>
        /// <param name="register">Specifies the register to read.</param>
        /// <returns>The value of the specified sensor register.</returns>
        protected UInt16 ReadRegister(Byte register)
        {
            UInt16 registerValue;
            // The adapter's status code goes to ThrowIfError before the out value is returned, so
            // a caller receives the register value only after that check has passed.
            SensorCableException.ThrowIfError(SensorCableDllAdapter.ReadSensorRegister(this._Connection.PortHandle, this._SlaveAddr, register, out registerValue));
            return registerValue;
        }
        /// <summary>
        /// Writes a sensor register
        /// </summary>
        /// <param name="register">Specifies the register to write.</param>
        /// <param name="data">Specifies the value to be written to the register.</param>
        protected void WriteRegister(Byte register, UInt16 data)
        {
            // Follows the same pattern as ReadRegister. The write is not read back, so the
            // returned status is its only check.
            SensorCableException.ThrowIfError(SensorCableDllAdapter.WriteSensorRegister(this._Connection.PortHandle, this._SlaveAddr, register, data));
        }
        #endregion
        /// <summary>
        /// Each time the lambda runs, it makes one adapter read. WaitForMeasurement receives the
        /// lambda together with the timeout in milliseconds. Because the lambda captures this, each
        /// run reads the current port handle and slave address.
        /// </summary>
        public Int16 GetSingleMeasurementSigned(int millisecondsTimeout)
        {
             return WaitForMeasurement((out short measureResult) => SensorCableDllAdapter.GetSingleMeasurementSigned(this._Connection.PortHandle, base._SlaveAddr, out measureResult), millisecondsTimeout);
        }
        /// <summary>
        /// Unsigned form of the single-shot read, using the same delegate-plus-timeout hand-off.
        /// </summary>
        public UInt16 GetSingleMeasurementUnsigned(int millisecondsTimeout)
        {
            return WaitForMeasurement((out ushort measureResult) => SensorCableDllAdapter.GetSingleMeasurementUnsigned(this._Connection.PortHandle, base._SlaveAddr, out measureResult), millisecondsTimeout);
        }

        /// <summary>
        /// Starts continuous measurement on this sensor. The 0 argument marks an addressed call, in
        /// contrast to the 1 and 2 that the static broadcast helpers pass. GetTemperature,
        /// GetSerialNumber and InitializeFlowReference call this with interval 0, which their
        /// comments call the default interval.
        /// </summary>
        public void StartContinuousMeasurement(UInt16 interval)
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.StartContinuousMeasurement(this._Connection.PortHandle, 0, this._SlaveAddr, interval));
        }

        /// <summary>
        /// Variant that adds a resolution byte. The matching broadcast overload sends the
        /// resolution only in its first call and passes 0 for both values in the per-device calls.
        /// </summary>
        public void StartContinuousMeasurement(UInt16 interval, Byte resolution)
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.StartContMeasurementWithResolution(this._Connection.PortHandle, 0, this._SlaveAddr, interval, resolution));
        }

        /// <summary>
        /// Sends a start command word together with the interval, still as an addressed call with
        /// mode 0.
        /// </summary>
        public void StartContMeasurementWithCommand(UInt16 interval, UInt16 command)
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.StartContMeasurementWithCommand(this._Connection.PortHandle, 0, this._SlaveAddr, interval, command));
        }

        /// <summary>
        /// Like StartContMeasurementWithCommand, with an extra parameter word forwarded unchanged.
        /// </summary>
        public void StartContMeasurementWithCommandAdv(UInt16 interval, UInt16 command, UInt16 paramterWord)
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.StartContMeasurementWithCommandAdv(this._Connection.PortHandle, 0, this._SlaveAddr, interval, command, paramterWord));
        }

        /// <summary>
        /// The parameter length is cast to Byte, so arrays longer than 255 bytes wrap; for example,
        /// 300 bytes are reported as 44. A null array throws at parameter.Length before any adapter
        /// call is made.
        /// </summary>
        public void StartContMeasurementWithParameter(UInt16 interval, UInt16 command, byte[] parameter)
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.StartContMeasurementWithParameter(
                this._Connection.PortHandle, 0, this._SlaveAddr, interval, command, parameter, (Byte)parameter.Length));
        }

        /// <summary>
        /// Same length cast and null behaviour as StartContMeasurementWithParameter, plus the extra
        /// parameter word.
        /// </summary>
        public void StartContMeasurementWithParameterAdv(UInt16 interval, UInt16 command, byte[] parameter, UInt16 paramterWord)
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.StartContMeasurementWithParameterAdv( 
                this._Connection.PortHandle, 0, this._SlaveAddr, interval, command, parameter, (Byte)parameter.Length, paramterWord));
        }

        /// <summary>
        /// Starts continuous measurement through TriggerContinuousMeasurement, which takes no
        /// interval, unlike the overloads above.
        /// </summary>
        public void StartContinuousMeasurement()
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.TriggerContinuousMeasurement(this._Connection.PortHandle, 0, this._SlaveAddr));
        }

        /// <summary>
        /// Queries the continuous-measurement status. GetDifferentialPressure keeps the returned
        /// interval so it can restart a measurement it paused.
        /// </summary>
        public Boolean IsContinuousMeasurementEnabled(out UInt16 interval)
        {
            Byte isEnabled;
            SensorCableException.ThrowIfError(SensorCableDllAdapter.GetContinuousMeasurementStatus(this._Connection.PortHandle, this._SlaveAddr, out isEnabled, out interval));
            // Any nonzero status byte counts as enabled, so both 1 and 255 return true.
            return (isEnabled != 0);
        }

        /// <summary>
        /// Stops continuous measurement on this sensor only; StopContinuousMeasurementBroadcast is
        /// the multi-device form.
        /// </summary>
        public void StopContinuousMeasurement()
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.StopContinuousMeasurement(this._Connection.PortHandle, 0, this._SlaveAddr));
        }

        public void StopContinuousMeasurementWithCommand(UInt16 command)
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.StopContinuousMeasurementWithCommand(this._Connection.PortHandle, 0, this._SlaveAddr, command));
        }

        /// <summary>
        /// Reads the latest continuous value through GetLastMeasurementSigned, the same adapter
        /// call the signed broadcast helper uses. GetFlow calls either this or the unsigned form,
        /// depending on _signed.
        /// </summary>
        public Int16 GetContinuousMeasurementSigned(int millisecondsTimeout)
        {
            return WaitForMeasurement((out short measureResult) => SensorCableDllAdapter.GetLastMeasurementSigned(this._Connection.PortHandle, 0, base._SlaveAddr, out measureResult), millisecondsTimeout);
        }

        /// <summary>
        /// Polls for one set of three channel values. Unlike the single-value readers, it runs its
        /// own wait loop here instead of using WaitForMeasurement.
        /// </summary>
        public Int16[] GetContinuousMeasurementSignedAllChannels(int millisecondsTimeout)
        {
            // The adapter fills this three-slot buffer in place, and the buffer is returned as is,
            // so the result always has length 3.
            short[] dataToGet = new short[3];
            // The deadline is fixed before the first attempt. With a 200 ms timeout it is "now
            // plus 200 ms", and every later check compares the clock against it.
            DateTime dtime = DateTime.Now.AddMilliseconds(millisecondsTimeout);
            uint result;
            while (true)
            {
                result = SensorCableDllAdapter.GetLastMeasurementAllChannels(this._Connection.PortHandle, 0, base._SlaveAddr, 1, dataToGet);
                // A status of 0 ends the loop with the filled buffer. NO_NEW_VALUE leads to
                // another attempt. Any other code becomes a SensorCableException.
                if (result == 0)
                    break;
                else if (result == NO_NEW_VALUE)
                {
                    // A timeout of -1 disables the deadline, so polling continues until a value or
                    // a different error arrives. The deadline is checked only after a NO_NEW_VALUE
                    // reply, so a first call that succeeds returns even when the timeout is 0.
                    if (millisecondsTimeout != -1)
                    {
                        if (DateTime.Now > dtime)
                            throw new TimeoutException("Timeout waiting for measurement");
                    }
                    // Sleep(0) gives up the rest of the time slice to other ready threads without
                    // adding a fixed delay between polls.
                    Thread.Sleep(0);
                }
                else
                    throw new SensorCableException(result);
            }
            return dataToGet;
        }

        /// <summary>
        /// Unsigned counterpart of GetContinuousMeasurementSigned, used by GetFlow when _signed is
        /// false.
        /// </summary>
        public UInt16 GetContinuousMeasurementUnsigned(int millisecondsTimeout)
        {
            return WaitForMeasurement((out ushort measureResult) => SensorCableDllAdapter.GetLastMeasurementUnsigned(this._Connection.PortHandle, 0, base._SlaveAddr, out measureResult), millisecondsTimeout);
        }

        /// <summary>
        /// Same delegate-plus-timeout pattern, but through the GetLastMeasurementWithoutClearSigned
        /// adapter entry.
        /// </summary>
        public Int16 GetContinuousMeasurementWithoutClearSigned(int millisecondsTimeout)
        {
            return WaitForMeasurement((out short measureResult) => SensorCableDllAdapter.GetLastMeasurementWithoutClearSigned(this._Connection.PortHandle, 0, base._SlaveAddr, out measureResult), millisecondsTimeout);
        }


        /// <summary>
        /// Unsigned counterpart of GetContinuousMeasurementWithoutClearSigned.
        /// </summary>
        public UInt16 GetContinuousMeasurementWithoutClearUnsigned(int millisecondsTimeout)
        {
            return WaitForMeasurement((out ushort measureResult) => SensorCableDllAdapter.GetLastMeasurementWithoutClearUnsigned(this._Connection.PortHandle, 0, base._SlaveAddr, out measureResult), millisecondsTimeout);
        }

        /// <summary>
        /// Reads one EEPROM word. The multi-word ReadEeprom overload near the end of the class
        /// calls this once per word.
        /// </summary>
        public UInt16 ReadEeprom(UInt16 eepromAddr)
        {
            UInt16 readData;
            SensorCableException.ThrowIfError(SensorCableDllAdapter.ReadSensorEeprom(this._Connection.PortHandle, this._SlaveAddr, eepromAddr, out readData));
            return readData;
        }

        /// <summary>
        /// Virtual, so a derived sensor can change how a single word is written. The array overload
        /// calls this once per word, so overriding it also changes bulk writes.
        /// </summary>
        public virtual void WriteEeprom(ushort eepromAdr, ushort data)
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.WriteSensorEeprom(this._Connection.PortHandle, this._SlaveAddr, eepromAdr, data));
        }

        public virtual void WriteEeprom(ushort startAddress, ushort[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                // The address rises by one per word, and the ushort cast wraps: a start of 65535
                // with two words writes to 65535 and then to 0. An empty array writes nothing, and
                // a null array throws at data.Length.
                WriteEeprom((ushort)(startAddress + i), data[i]);
            }
        }

        /// <summary>
        /// Drains the measurement buffer into a 127-slot scratch array; the adapter reports in
        /// dataLength how many slots it filled.
        /// </summary>
        public Int16[] GetContinuousMeasurementsSigned()
        {
            short[] dataToGet = new short[127];
            byte dataLength;
            SensorCableException.ThrowIfError(SensorCableDllAdapter.GetMeasurementBufferSigned(this._Connection.PortHandle, 0, base._SlaveAddr, dataToGet, out dataLength));
            short[] measureResult = new short[dataLength];
            // Only the first dataLength entries are copied, so 5 readings give a 5-element array
            // and 0 readings give an empty one.
            Array.ConstrainedCopy(dataToGet, 0, measureResult, 0, dataLength);
            return measureResult;
        }

        /// <summary>
        /// Unsigned twin of GetContinuousMeasurementsSigned, with the same 127-slot scratch array
        /// and trimmed copy.
        /// </summary>
        public UInt16[] GetContinuousMeasurementsUnsigned()
        {
            ushort[] dataToGet = new ushort[127];
            byte dataLength;
            SensorCableException.ThrowIfError(SensorCableDllAdapter.GetMeasurementBufferUnsigned(this._Connection.PortHandle, 0, base._SlaveAddr, dataToGet, out dataLength));
            ushort[] measureResult = new ushort[dataLength];
            Array.ConstrainedCopy(dataToGet, 0, measureResult, 0, dataLength);
            return measureResult;
        }

        /// <summary>
        /// Same copy-out as GetContinuousMeasurementsSigned, but for the extended buffer, whose
        /// size ExtendedBufferSize reports.
        /// </summary>
        public Int16[] GetExtendedBufferSigned()
        {
            short[] dataToGet = new short[127];
            byte dataLength;
            SensorCableException.ThrowIfError(SensorCableDllAdapter.GetExtendedBufferSigned(this._Connection.PortHandle, 0, base._SlaveAddr, dataToGet, out dataLength));
            short[] measureResult = new short[dataLength];
            Array.ConstrainedCopy(dataToGet, 0, measureResult, 0, dataLength);
            return measureResult;
        }

        /// <summary>
        /// Unsigned twin of GetExtendedBufferSigned.
        /// </summary>
        public UInt16[] GetExtendedBufferUnsigned()
        {
            ushort[] dataToGet = new ushort[127];
            byte dataLength;
            SensorCableException.ThrowIfError(SensorCableDllAdapter.GetExtendedBufferUnsigned(this._Connection.PortHandle, 0, base._SlaveAddr, dataToGet, out dataLength));
            ushort[] measureResult = new ushort[dataLength];
            Array.ConstrainedCopy(dataToGet, 0, measureResult, 0, dataLength);
            return measureResult;
        }

        /// <summary>
        /// Clears this sensor's buffer; ClearBufferBroadcast does the same for several devices.
        /// </summary>
        public void ClearBuffer()
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.ClearBuffer(this._Connection.PortHandle, 0, base._SlaveAddr));
        }

        /// <summary>
        /// Same trimmed copy as the other buffer reads. In addition, the adapter fills three
        /// counters for lost, remaining and interlaced data, which are passed through to the caller
        /// unchecked.
        /// </summary>
        public Int16[] GetInterlacedBufferSigned(out UInt32 NbrOfLostData, out UInt16 NbrOfRemainingData, out UInt16 NbrOfInterlacedData)
        {
            short[] dataToGet = new short[127];
            byte dataLength;
            SensorCableException.ThrowIfError(SensorCableDllAdapter.GetInterlacedBufferSigned(this._Connection.PortHandle, 0, base._SlaveAddr,
                dataToGet, out dataLength, out NbrOfLostData, out NbrOfRemainingData, out NbrOfInterlacedData));
            short[] measureResult = new short[dataLength];
            Array.ConstrainedCopy(dataToGet, 0, measureResult, 0, dataLength);
            return measureResult;
        }

        /// <summary>
        /// Resets this sensor's totalizator; TotalizatorValue reads the count back.
        /// </summary>
        public void ResetTotalizator()
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.ResetTotalizator(this._Connection.PortHandle, 0, base._SlaveAddr));
        }
        #region Broadcast commands
        /// <summary>
        /// Shows the pattern shared by every static helper below. First, one call with mode 1 and
        /// address 0 goes out; if it returns a nonzero status, the method returns false with empty
        /// dictionaries. Otherwise it makes one mode 2 call per listed address, records each status
        /// under that address, and returns true only when every status is 0.
        /// </summary>
        public static Boolean StartContinuousMeasurementBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse, UInt16 aInterval)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            // Only this first call carries aInterval; the per-device calls below pass interval 0.
            uint broadcastResult = SensorCableDllAdapter.StartContinuousMeasurement(aConnection.PortHandle, 1, 0, aInterval);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                // An empty address list skips the loop, so a successful broadcast alone returns
                // true with empty dictionaries. Addresses are processed in array order.
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    // The range is checked inside the loop, so an invalid address throws only
                    // after the earlier addresses have already been called. The check also keeps
                    // Convert.ToByte below within range.
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.StartContinuousMeasurementBroadcast: one of the device addresses is out of range [0...254].");
                    result = Convert.ToInt32(SensorCableDllAdapter.StartContinuousMeasurement(aConnection.PortHandle, 2, Convert.ToByte(deviceAddress), 0));
                    if (result != 0)
                        allDevicesRespond = false;
                    // Dictionary.Add throws ArgumentException if the same address appears twice in
                    // the list, again only after the earlier addresses were handled.
                    aDeviceResponse.Add(deviceAddress, result);
                }
                // Example: for addresses {1, 2} returning statuses 0 and 5, aDeviceResponse is
                // {1:0, 2:5} and the method returns false.
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// Resolution overload. Only the first call carries interval and resolution; the per-device
        /// calls pass 0 for both.
        /// </summary>
        public static Boolean StartContinuousMeasurementBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse, UInt16 aInterval, Byte aResolution)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            uint broadcastResult = SensorCableDllAdapter.StartContMeasurementWithResolution(aConnection.PortHandle, 1, 0, aInterval, aResolution);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.StartContinuousMeasurementBroadcast: one of the device addresses is out of range [0...254].");
                    // Per-device call with both interval and resolution set to 0; only its status
                    // is recorded.
                    result = Convert.ToInt32(SensorCableDllAdapter.StartContMeasurementWithResolution(aConnection.PortHandle, 2, Convert.ToByte(deviceAddress), 0, 0));
                    if (result != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, result);
                }
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// Trigger variant with no interval, following the same broadcast-then-per-device flow.
        /// </summary>
        public static Boolean StartContinuousMeasurementBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            uint broadcastResult = SensorCableDllAdapter.TriggerContinuousMeasurement(aConnection.PortHandle, 1, 0);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.StartContinuousMeasurementBroadcast: one of the device addresses is out of range [0...254].");
                    result = Convert.ToInt32(SensorCableDllAdapter.TriggerContinuousMeasurement(aConnection.PortHandle, 2, Convert.ToByte(deviceAddress)));
                    if (result != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, result);
                }
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// Stop variant, with the same flow and status dictionary as the start helpers.
        /// </summary>
        public static Boolean StopContinuousMeasurementBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            uint broadcastResult = SensorCableDllAdapter.StopContinuousMeasurement(aConnection.PortHandle, 1, 0);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.StopContinuousMeasurementBroadcast: one of the device addresses is out of range [0...254].");
                    result = Convert.ToInt32(SensorCableDllAdapter.StopContinuousMeasurement(aConnection.PortHandle, 2, Convert.ToByte(deviceAddress)));
                    if (result != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, result);
                }
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// Adds a measurement dictionary to the shared pattern: each address maps to its reading
        /// when its status is 0.
        /// </summary>
        public static Boolean GetContinuousMeasurementSignedBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse, out Dictionary<int, Int16> aMeasurement)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            aMeasurement = new Dictionary<int, short>();
            Int16 measureResult;
            // The reading from the broadcast call is not kept; measureResult is overwritten by
            // each per-device call.
            uint broadcastResult = SensorCableDllAdapter.GetLastMeasurementSigned(aConnection.PortHandle, 1, 0, out measureResult);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.GetContinuousMeasurementSignedBroadcast: one of the device addresses is out of range [0...254].");
                    result = Convert.ToInt32(SensorCableDllAdapter.GetLastMeasurementSigned(aConnection.PortHandle, 2,
                        Convert.ToByte(deviceAddress), out measureResult));
                    if (result != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, result);
                    // A failing device is recorded with 0 here, so only aDeviceResponse tells a
                    // real zero reading apart from a failure.
                    aMeasurement.Add(deviceAddress, (result == 0) ? measureResult : (short)0);
                }
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// Unsigned twin of GetContinuousMeasurementSignedBroadcast, with the same 0 placeholder
        /// for devices that fail.
        /// </summary>
        public static Boolean GetContinuousMeasurementUnsignedBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse, out Dictionary<int, UInt16> aMeasurement)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            aMeasurement = new Dictionary<int, ushort>();
            UInt16 measureResult;
            uint broadcastResult = SensorCableDllAdapter.GetLastMeasurementUnsigned(aConnection.PortHandle, 1, 0, out measureResult);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.GetContinuousMeasurementUnsignedBroadcast: one of the device addresses is out of range [0...254].");
                    result = Convert.ToInt32(SensorCableDllAdapter.GetLastMeasurementUnsigned(aConnection.PortHandle, 2,
                        Convert.ToByte(deviceAddress), out measureResult));
                    if (result != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, result);
                    aMeasurement.Add(deviceAddress, (result == 0) ? measureResult : (ushort)0);
                }
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// Buffer version of the pattern: each device's readings arrive in a shared 127-slot
        /// scratch array.
        /// </summary>
        public static Boolean GetContinuousMeasurementsSignedBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse, out Dictionary<int, Int16[]> aMeasurements)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            aMeasurements = new Dictionary<int, Int16[]>();
            // The same scratch array is reused for the broadcast call and for every device, so
            // each device's readings are copied out before the next call overwrites them.
            Int16[] measureResult = new Int16[127];
            Byte resultLength;
            uint broadcastResult = SensorCableDllAdapter.GetMeasurementBufferSigned(aConnection.PortHandle, 1, 0, measureResult, out resultLength);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                short[] singleMeasureResult;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.GetContinuousMeasurementsSignedBroadcast: one of the device addresses is out of range [0...254].");
                    result = Convert.ToInt32(SensorCableDllAdapter.GetMeasurementBufferSigned(aConnection.PortHandle, 2,
                        Convert.ToByte(deviceAddress), measureResult, out resultLength));
                    if (result != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, result);
                    // Creates a fresh array per device, sized to resultLength; for example, 4
                    // readings from device 7 become a 4-element array stored under key 7.
                    singleMeasureResult = new Int16[resultLength];
                    Array.ConstrainedCopy(measureResult, 0, singleMeasureResult, 0, resultLength);
                    // A failing device maps to null rather than to an empty array.
                    aMeasurements.Add(deviceAddress, (result == 0) ? singleMeasureResult : null);
                }
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// Unsigned twin of GetContinuousMeasurementsSignedBroadcast, with the same shared scratch
        /// array, copy-out and null for failures.
        /// </summary>
        public static Boolean GetContinuousMeasurementsUnsignedBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse, out Dictionary<int, UInt16[]> aMeasurements)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            aMeasurements = new Dictionary<int, UInt16[]>();
            UInt16[] measureResult = new UInt16[127];
            Byte resultLength;
            uint broadcastResult = SensorCableDllAdapter.GetMeasurementBufferUnsigned(aConnection.PortHandle, 1, 0, measureResult, out resultLength);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                ushort[] singleMeasureResult;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.GetContinuousMeasurementsUnsignedBroadcast: one of the device addresses is out of range [0...254].");
                    result = Convert.ToInt32(SensorCableDllAdapter.GetMeasurementBufferUnsigned(aConnection.PortHandle, 2,
                        Convert.ToByte(deviceAddress), measureResult, out resultLength));
                    if (result != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, result);
                    singleMeasureResult = new UInt16[resultLength];
                    Array.ConstrainedCopy(measureResult, 0, singleMeasureResult, 0, resultLength);
                    aMeasurements.Add(deviceAddress, (result == 0) ? singleMeasureResult : null);
                }
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// Extended-buffer form of GetContinuousMeasurementsSignedBroadcast, with the same copy-out
        /// and null for failing devices.
        /// </summary>
        public static Boolean GetExtendedBufferSignedBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse, out Dictionary<int, Int16[]> aMeasurements)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            aMeasurements = new Dictionary<int, Int16[]>();
            short[] measureResult = new short[127];
            Byte resultLength;
            uint broadcastResult = SensorCableDllAdapter.GetExtendedBufferSigned(aConnection.PortHandle, 1, 0, measureResult, out resultLength);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                short[] singleMeasureResult;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.GetContinuousMeasurementsSignedBroadcast: one of the device addresses is out of range [0...254].");
                    result = Convert.ToInt32(SensorCableDllAdapter.GetExtendedBufferSigned(aConnection.PortHandle, 2,
                        Convert.ToByte(deviceAddress), measureResult, out resultLength));
                    if (result != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, result);
                    singleMeasureResult = new short[resultLength];
                    Array.ConstrainedCopy(measureResult, 0, singleMeasureResult, 0, resultLength);
                    aMeasurements.Add(deviceAddress, (result == 0) ? singleMeasureResult : null);
                }
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// Unsigned extended-buffer form, with the same copy-out and null for failing devices.
        /// </summary>
        public static Boolean GetExtendedBufferUnsignedBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse, out Dictionary<int, UInt16[]> aMeasurements)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            aMeasurements = new Dictionary<int, UInt16[]>();
            UInt16[] measureResult = new UInt16[127];
            Byte resultLength;
            uint broadcastResult = SensorCableDllAdapter.GetExtendedBufferUnsigned(aConnection.PortHandle, 1, 0, measureResult, out resultLength);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                ushort[] singleMeasureResult;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.GetContinuousMeasurementsUnsignedBroadcast: one of the device addresses is out of range [0...254].");
                    result = Convert.ToInt32(SensorCableDllAdapter.GetExtendedBufferUnsigned(aConnection.PortHandle, 2,
                        Convert.ToByte(deviceAddress), measureResult, out resultLength));
                    if (result != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, result);
                    singleMeasureResult = new UInt16[resultLength];
                    Array.ConstrainedCopy(measureResult, 0, singleMeasureResult, 0, resultLength);
                    aMeasurements.Add(deviceAddress, (result == 0) ? singleMeasureResult : null);
                }
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// Clear-buffer broadcast that returns statuses only.
        /// </summary>
        public static Boolean ClearBufferBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            uint broadcastResult = SensorCableDllAdapter.ClearBuffer(aConnection.PortHandle, 1, 0);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.ResetTotalizatorBroadcast: one of the device addresses is out of range [0...254].");
                    result = Convert.ToInt32(SensorCableDllAdapter.ClearBuffer(aConnection.PortHandle, 2, Convert.ToByte(deviceAddress)));
                    if (result != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, result);
                }
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// The enable flag is sent as 1 or 0 in the broadcast call only.
        /// </summary>
        public static Boolean SetTotalizatorStatusBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse, Boolean aEnabled)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            uint broadcastResult = SensorCableDllAdapter.SetTotalizatorStatus(aConnection.PortHandle, 1, 0, aEnabled ? (Byte)1 : (Byte)0);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.SetTotalizatorStatusBroadcast: one of the device addresses is out of range [0...254].");
                    // The per-device call passes 0 as the status byte; only the returned status
                    // code is recorded.
                    result = Convert.ToInt32(SensorCableDllAdapter.SetTotalizatorStatus(aConnection.PortHandle, 2, Convert.ToByte(deviceAddress), 0));
                    if (result != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, result);
                }
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// Totalizator-reset broadcast that returns statuses only.
        /// </summary>
        public static Boolean ResetTotalizatorBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            uint broadcastResult = SensorCableDllAdapter.ResetTotalizator(aConnection.PortHandle, 1, 0);
            if (broadcastResult != 0)
                return false;
            else
            {
                int result;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.ResetTotalizatorBroadcast: one of the device addresses is out of range [0...254].");
                    result = Convert.ToInt32(SensorCableDllAdapter.ResetTotalizator(aConnection.PortHandle, 2, Convert.ToByte(deviceAddress)));
                    if (result != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, result);
                }
                return allDevicesRespond;
            }
        }

        /// <summary>
        /// Each address maps to its Int64 count when its status is 0, and to 0 otherwise. The count
        /// returned by the broadcast call is discarded.
        /// </summary>
        public static Boolean GetTotalizatorValueBroadcast(ShdlcConnection aConnection, int[] aDevicesToGetResponse, out Dictionary<int, int> aDeviceResponse, out Dictionary<int, Int64> aValue)
        {
            Boolean allDevicesRespond = true;
            aDeviceResponse = new Dictionary<int, int>();
            aValue = new Dictionary<int, Int64>();
            Int64 result;
            uint broadcastResult = SensorCableDllAdapter.GetTotalizatorValue(aConnection.PortHandle, 1, 0, out result);
            if (broadcastResult != 0)
                return false;
            else
            {
                int opResult;
                foreach (int deviceAddress in aDevicesToGetResponse)
                {
                    if ((deviceAddress < 0) || (deviceAddress > 254))
                        throw new Exception("ShdlcDevice.GetTotalizatorValueBroadcast: one of the device addresses is out of range [0...254].");
                    opResult = Convert.ToInt32(SensorCableDllAdapter.GetTotalizatorValue(aConnection.PortHandle, 2, Convert.ToByte(deviceAddress), out result));
                    if (opResult != 0)
                        allDevicesRespond = false;
                    aDeviceResponse.Add(deviceAddress, opResult);
                    // Because result is reused, a failing device stores a literal 0 instead of
                    // whatever the adapter left in the out value.
                    aValue.Add(deviceAddress, (opResult == 0) ? result : 0);
                }
                return allDevicesRespond;
            }
        }
        #endregion
        #region abstract flow properties
        /// <summary>
        /// Unit of flow measurement
        /// </summary>
        public String FlowUnit
        {
            // Queries the sensor on every read; the value is not cached.
            get
            {
                // Creates a 256-character buffer and passes that same 256 as its size, so the
                // adapter knows how much room it has; ToString returns the text the adapter wrote.
                StringBuilder flowUnit = new StringBuilder(256);
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetFlowUnitString(this._Connection.PortHandle, this._SlaveAddr, flowUnit, 256));
                return flowUnit.ToString();
            }
        }

        /// <summary>
        /// Scale factor of flowmeter
        /// </summary>
        public UInt16 ScaleFactor
        {
            // Queried from the sensor on every read. InitializeFlowReference divides by it once,
            // and GetDifferentialPressure divides by it on every call.
            get
            {
                UInt16 scaleFactor;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetScaleFactor(this._Connection.PortHandle, this._SlaveAddr, out scaleFactor));
                return scaleFactor;
            }
        }

        /// <summary>
        /// Gets measurement scale factor and unit. Note that the function doesn't evaluate the received bytes but passes them to the caller.
        /// For broadcast commands the application programmer has to interpret as flowmeters can respond simultaneously and distort the frame.
        /// </summary>
        /// <param name="aCommand">The measurement command that shall be evaluated, either SensorCableConstants.COMMAND_GET_LAST_MEASUREMENT, /// SensorCableConstants.COMMAND_GET_MEASUREMENT, SensorCableConstants.COMMAND_GET_LAST_MEASUREMENT_NO_CLEAR or provides one of the buffer read commands. No implicit evaluation of constant values.</param>
        /// <param name="aFlowUnit">The unsigned int16 value of the unit code.</param>
        /// <param name="aCrcResult">The unsigned int16 value of the crc parameter.</param>
        /// <returns>The unsigned int16 value of the scale factor parameter.</returns>
        public UInt16 GetScaleFactorAndUnit(UInt16 aCommand, out UInt16 aFlowUnit, out UInt16 aCrcResult)
        {
            // Returns the scale factor and hands the unit code and CRC out exactly as the adapter
            // delivered them.
            UInt16 scaleFactor;
            SensorCableException.ThrowIfError(SensorCableDllAdapter.GetScaleFactorAndUnit(this._Connection.PortHandle, this._SlaveAddr, aCommand, out scaleFactor,
                out aFlowUnit, out aCrcResult));
            return scaleFactor;
        }

        /// <summary>
        /// Code of flow unit
        /// </summary>
        public UInt16 FlowUnitCode
        {
            // InitializeFlowReference parses this code with Melmevan.Calc.FlowUnit.Parse to obtain
            // the conversion factor.
            get
            {
                UInt16 flowUnit;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetFlowUnit(this._Connection.PortHandle, this._SlaveAddr, out flowUnit));
                return flowUnit;
            }
        }

        /// <summary>
        /// Measurement type of flowmeter
        /// </summary>
        public MeasureType MeasurementType
        {
            get
            {
                Byte measurementType;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetMeasurementType(this._Connection.PortHandle, this._SlaveAddr, out measurementType));
                // The byte is cast to MeasureType without a range check, so an unexpected value
                // produces an enum value with no named member.
                return (MeasureType)measurementType;
            }
            // GetTemperature sets this to Temperature for its reading and then back to Flow.
            set
            {
                SensorCableException.ThrowIfError(SensorCableDllAdapter.SetMeasurementType(this._Connection.PortHandle, this._SlaveAddr, (byte)value));
            }
        }

        /// <summary>
        /// Linearization of measurement data (true=linearized, false=raw measurement data).
        /// </summary>
        public Boolean Linearization
        {
            // Any nonzero status means linearized. InitializeFlowReference combines this with the
            // data type to decide whether reads are signed.
            get
            {
                Byte status;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetLinearization(this._Connection.PortHandle, this._SlaveAddr, out status));
                return status != 0;
            }
            set
            {
                SensorCableException.ThrowIfError(SensorCableDllAdapter.SetLinearization(this._Connection.PortHandle, this._SlaveAddr, value ? (byte)1 : (byte)0));
            }
        }

        /// <summary>
        /// Enable totalizator (true=enabled, false=disabled)
        /// </summary>
        public Boolean TotalizatorEnabled
        {
            get
            {
                Byte status;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetTotalizatorStatus(this._Connection.PortHandle, this._SlaveAddr, out status));
                return status != 0;
            }
            set
            {
                // The setter uses the addressed mode 0 of the same adapter entry that
                // SetTotalizatorStatusBroadcast uses, while the getter's call takes no mode
                // argument.
                SensorCableException.ThrowIfError(SensorCableDllAdapter.SetTotalizatorStatus(this._Connection.PortHandle, 0, this._SlaveAddr, value ? (byte)1 : (byte)0));
            }
        }

        /// <summary>
        /// Totalizator count of flowmeter
        /// </summary>
        public Int64 TotalizatorValue
        {
            // Reads the count as an Int64 from the sensor on each access, using the addressed mode
            // 0.
            get
            {
                long count;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetTotalizatorValue(this._Connection.PortHandle, 0, this._SlaveAddr, out count));
                return count;
            }
        }

        /// <summary>
        /// Extended buffer size of flowmeter
        /// </summary>
        public UInt32 ExtendedBufferSize
        {
            // Reads the extended buffer size from the sensor on each access.
            get
            {
                uint size;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetExtendedBufferSize(this._Connection.PortHandle, 0, this._SlaveAddr, out size));
                return size;
            }
        }

        /// <summary>
        /// Sensor item number of flow measurement unit
        /// </summary>
        public String SensorItemNumber
        {
            // Same 256-character buffer-and-size pattern as FlowUnit.
            get
            {
                StringBuilder itemNumber = new StringBuilder(256);
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetSensorItemNumber(this._Connection.PortHandle, this._SlaveAddr, itemNumber, 256));
                return itemNumber.ToString();
            }
        }

        /// <summary>
        /// Sensor serial number of flow measurement unit
        /// </summary>
        public UInt32 SensorSerialNumber
        {
            // Reads the sensor serial number through its own adapter call, separate from the
            // ReadChipSerialNumber that GetSerialNumber uses.
            get
            {
                uint serialNumber;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetSensorSerialNumber(this._Connection.PortHandle, this._SlaveAddr, out serialNumber));
                return serialNumber;
            }
        }

        /// <summary>
        /// Checks whether the measurement data is signed or is unsigned 
        /// </summary>
        public Boolean IsMeasurementDataUnsigned
        {
            get
            {
                Byte measureType;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetMeasurementDataType(this._Connection.PortHandle, this._SlaveAddr, out measureType));
                // A nonzero data-type byte means unsigned; InitializeFlowReference then forces
                // _signed to false.
                return (measureType != 0);
            }
        }
        /// <summary>
        /// Returns 0 here, and derived sensors can override it. InitializeFlowReference copies it
        /// into _offset, and GetDifferentialPressure subtracts it directly.
        /// </summary>
        public virtual UInt16 Offset
        {
            get
            {
                return 0;
            }
        }
        #endregion

        #region public flow methods
        /// <summary>
        /// performes a complete flow measurement
        /// </summary>
        /// <returns>flow value in second maxflow unit</returns>
        public double? GetFlow()
        {
            // Stays null on any error, so null signals a failure whose reason GetError holds.
            double? result = null;
            try
            {
                _driverState = DevDriverState.Pending;
                // _signed chooses which continuous read runs; both use the Timeout property
                // converted to milliseconds.
                if (_signed)
                    result = GetContinuousMeasurementSigned((int)Timeout.TotalMilliseconds);
                else
                    result = GetContinuousMeasurementUnsigned((int)Timeout.TotalMilliseconds);
                // The offset is subtracted and then the scale is applied: a raw 1200, offset 0 and
                // scale factor 0.002 give 2.4. Before InitializeFlowReference runs, both fields
                // are 0, so the result is 0.
                result = (result - _offset) * _scaleFactor;
                _driverState = DevDriverState.Complete;
            }
            catch (Exception ex)
            {
                // Every exception lands here, including timeouts. _error keeps the last failure
                // and is not cleared by later successful calls.
                _error = ex;
                _driverState = DevDriverState.Error;
            }
            return result;
        }

        /// <summary>
        /// The Timeout used for all measurements
        /// </summary>
        public TimeSpan Timeout { get; set; }
        #endregion

        #region DevDriverState implementation
        /// <summary>
        /// Returns a unique device identifier
        /// </summary>
        /// <returns>unique device identifier: eg. "SHDLC:&lt;SlaveAddress&gt;:&lt;Sensor&gt;"</returns>
        public string GetDeviceID()
        {
            // For example, slave address 3 gives "SHDLC:3:" followed by the string form of Sensor.
            return "SHDLC:" + _SlaveAddr + ":" + this.Sensor;
        }

        /// <summary>
        /// returns the current device state
        /// </summary>
        /// <returns>The current driver state</returns>
        public DevDriverState GetDriverState()
        {
            // Reflects only the most recent role-method call, because each of them overwrites the
            // flag.
            return _driverState;
        }

        /// <summary>
        /// returns the last error
        /// </summary>
        /// <returns>The last Exeption or GetDriverState() = "ERROR"</returns>
        public Exception GetError()
        {
            // Returns the exception stored by the most recent failing role method, or null if none
            // has failed yet.
            return _error;
        }

        /// <summary>
        /// The Event handler for log events.
        /// </summary>
        /// <seealso cref="DevDriverState"/>
        public event DevLogEventDelegate DevLogEvent;

        #endregion

        #region IGetDifferentialPressure implementation
        /// <summary>
        /// performes a complete differential pressure measurement
        /// </summary>
        /// <returns>differential pressure value in second maxpressure unit</returns>
        public double? GetDifferentialPressure()
        {
            // Reads one unsigned single measurement and scales it, pausing continuous measurement
            // around the read if it was running.
            double? result = null;
            try
            {
                _driverState = DevDriverState.Pending;
                UInt16 interval;
                // Continuous mode is stopped before a single measurement is started and, if it was
                // running, restarted with its interval afterwards.
                bool wasContinuous = IsContinuousMeasurementEnabled(out interval);
                if (wasContinuous) StopContinuousMeasurement();
                StartSingleMeasurement();
                result = GetSingleMeasurementUnsigned((int)Timeout.TotalMilliseconds);
                // Divides rather than multiplies: a raw 3000, Offset 0 and ScaleFactor 60 give 50.
                // Offset and ScaleFactor are read fresh here, unlike the cached fields GetFlow
                // uses.
                result = (result - Offset) / ScaleFactor;
                // If anything above throws, this line is skipped, so continuous measurement stays
                // stopped and the state becomes Error.
                if (wasContinuous) StartContinuousMeasurement(interval);
                _driverState = DevDriverState.Complete;
            }
            catch (Exception ex)
            {
                _error = ex;
                _driverState = DevDriverState.Error;
            }
            return result;
        }
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Releases all resource used by this object.
        /// </summary>
        public void Dispose()
        {
            // Stops continuous measurement only if it is running. Exceptions are not caught here,
            // so a failing status query propagates out of Dispose.
            UInt16 interval;
            if (IsContinuousMeasurementEnabled(out interval)) StopContinuousMeasurement();
        }
        #endregion

        #region IGetTemperature implementation
        /// <summary>
        /// performes a complete temperature measurement
        /// </summary>
        /// <returns>temperature value</returns>
        public double? GetTemperature()
        {
            // Stays null when any step fails, following the same convention as GetFlow.
            double? temperature = null;
            try
            {
                _driverState = DevDriverState.Pending;

                #region stop continuous measurement, wait until sensor is no longer busy and read the sensor temperature
                UInt16 interval;
                if (IsContinuousMeasurementEnabled(out interval)) StopContinuousMeasurement();
                DateTime dtime = DateTime.Now;
                // Polls SensorBusy back to back until it turns false. Once the Timeout property
                // has elapsed, the check throws, and the catch below records this as an error.
                while (SensorBusy) // wait until sensor is not busy
                {
                    if (DateTime.Now - dtime > Timeout) throw new SensorCableException("Timeout while waiting for sensor to stop continuous measurement");
                }

                //Read out sensor temperature
                this.MeasurementType = MeasureType.Temperature;
                // After the type switch, one single measurement is started and read as signed with
                // a fixed 100 ms timeout that does not depend on Timeout.
                this.StartSingleMeasurement();
                temperature = this.GetSingleMeasurementSigned(100);
                #endregion

                #region restore continuous measurement
                //Set measurement type back
                this.MeasurementType = MeasureType.Flow;
                //Start continuous measurement to initialize flow afterwards again
                this.StartContinuousMeasurement(0); // use default value for interval
                #endregion

                // Continuous measurement has been restarted with type Flow and interval 0, whether
                // or not it was running before, unlike in GetDifferentialPressure. If any earlier
                // step throws, the remaining steps are skipped, so the type can be left at
                // Temperature.
                _driverState = DevDriverState.Complete;
            }
            catch (Exception ex)
            {
                _error = ex;
                _driverState = DevDriverState.Error;
            }
            return temperature;
        }
        #endregion

        #region IGetSerialNumber implementation
        /// <summary>
        /// Reads the chip serial number of the sensor.
        /// </summary>
        /// <returns>The chip serial number.</returns>
        public abstract ulong ReadChipSerialNumber();

        /// <summary>
        /// Performs a read of the device serial number and returns it as a string
        /// </summary>
        /// <returns>Device serial number as string</returns>
        public string GetSerialNumber()
        {
            // Stays null on failure. The method uses the same stop-and-wait sequence as
            // GetTemperature and then reads the chip serial number supplied by the derived class.
            string result = null;
            try
            {
                _driverState = DevDriverState.Pending;

                #region stop continuous measurement, wait until sensor is no longer busy and read the chip serial number
                UInt16 interval;
                if (IsContinuousMeasurementEnabled(out interval)) StopContinuousMeasurement();
                DateTime dtime = DateTime.Now;
                while (SensorBusy) // wait until sensor is not busy
                {
                    if (DateTime.Now - dtime > Timeout) throw new SensorCableException("Timeout while waiting for sensor to stop continuous measurement");
                }

                // The ulong from ReadChipSerialNumber is formatted with ToString, so 123456
                // becomes "123456".
                result = ReadChipSerialNumber().ToString();
                #endregion

                // Continuous measurement is restarted here with interval 0, whether or not it ran
                // before this method was called.
                this.StartContinuousMeasurement(0); // use default value for interval (0) to initialize flow

                _driverState = DevDriverState.Complete;
            }
            catch (Exception ex)
            {
                _error = ex;
                _driverState = DevDriverState.Error;
            }
            return result;
        }
        #endregion

        #region ISetLutIndex implementation
        /// <summary>
        /// Derived classes implement selecting the lookup table for their sensor type.
        /// </summary>
        public abstract void SetLutIndex(byte lutIndex);
        #endregion

        #region FlowReference methods
        /// <summary>
        /// Starts the measurements and initializes values. This method is automatically called when needed. 
        /// Call this method manually if you want to switch between signed and unsigned values without reading the flow.
        /// </summary>
        public void InitializeFlowReference()
        {
            // Sets Timeout to 500 ms, overwriting any earlier value. GetFlow and the other role
            // methods read this property.
            this.Timeout = TimeSpan.FromMilliseconds(500);
            // base.Reset runs first (its comment says it stops measurement), so the reads below
            // happen after the reset.
            base.Reset(); // stop measurement
            bool isUnsigned = false; // setting default to signed value
            bool isLinearized = true; // setting default to linearized value
            try
            {
                // Pauses one second before the reads. If either read throws ShdlcException, the
                // defaults above remain, meaning signed and linearized; other exception types are
                // not caught.
                System.Threading.Thread.Sleep(1000);
                isUnsigned = this.IsMeasurementDataUnsigned;
                isLinearized = this.Linearization;
            }
            catch (ShdlcException) {}
            // Reads are signed only when the data is signed and linearized. Unsigned data or raw
            // data both select unsigned reads; for example, isUnsigned false with isLinearized
            // false gives _signed false.
            _signed = (isUnsigned || !isLinearized) ? false : true;
            // This and the ScaleFactor read below sit outside the try, so failures here propagate
            // to the caller.
            Melmevan.Calc.FlowUnit unit = Melmevan.Calc.FlowUnit.Parse(this.FlowUnitCode);
            // Example: a conversion factor of 1 and a sensor scale factor of 500 give 0.002, so a
            // raw reading of 1000 becomes 2 in GetFlow.
            _scaleFactor = unit.GetConversionFactor() / this.ScaleFactor;
            // Cached once, so a later change in Offset reaches GetFlow only after this method runs
            // again.
            _offset = this.Offset;
            // Restarts continuous measurement after the reset, which GetFlow's continuous reads
            // depend on.
            this.StartContinuousMeasurement(0); // use default for interval
        }
        #endregion

        #region multiple EEPROM Value Read and write methods
        /// <summary>
        /// Reads nbOfWords words one at a time through the single-word ReadEeprom, so N words cost
        /// N adapter calls. A count of 0 returns an empty array, and the ushort cast wraps
        /// addresses past 65535 back to 0.
        /// </summary>
        public virtual UInt16[] ReadEeprom(UInt16 startAddress, UInt16 nbOfWords)
        {
            ushort[] resultData = new ushort[nbOfWords];
            for (int j = 0; j < nbOfWords; j++)
            {
                resultData[j] = ReadEeprom((ushort)(startAddress + j));
            }
            return resultData;
        }

        /// <summary>
        /// Supplied by the derived class, which sets the EEPROM size for its sensor type.
        /// </summary>
        public abstract UInt16[] ReadWholeEeprom();
        #endregion

        /// <summary>
        /// Explicit interface implementation, so callers holding an ISensorCableFlowSensor reach
        /// the same base.Reset that InitializeFlowReference calls.
        /// </summary>
        void ISensorCableFlowSensor.Reset()
        {
            base.Reset();
        }

    }
}
