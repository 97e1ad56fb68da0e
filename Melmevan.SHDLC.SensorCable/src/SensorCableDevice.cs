/*
 * Wraps one slave on the sensor cable. Each property and method passes the connection's port
 * handle and this device's slave address to one SensorCableDllAdapter call, and ThrowIfError turns
 * any nonzero result into a SensorCableException. Values come back through out parameters, and
 * byte flags read as true when nonzero. WaitForMeasurement lets subclasses poll a driver read
 * until a value arrives.
 */
using System;
using System.Threading;

namespace Melmevan.SHDLC.SensorCable
{
    /// <summary>
    /// A device on the sensor cable; its members go through the sensor-cable driver DLL.
    /// </summary>
    public class SensorCableDevice : ShdlcDevice
    {
        /// <summary>
        /// Fits driver reads that return a status code and hand the value out, so
        /// WaitForMeasurement can poll any of them.
        /// </summary>
        protected delegate uint MeasurementFunction<T>(out T measureResult);

        /// <summary> The driver's result while no new measurement value is there. </summary>
        protected const uint NO_NEW_VALUE = 1376;

        public SensorCableDevice(ShdlcConnection aConnection, int aSlaveAddr) : base(aConnection, aSlaveAddr)
        {
        }

        public SensorType Sensor
        {
            get
            {
                byte sensor;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetSensorType(_Connection.PortHandle, _SlaveAddr, out sensor));
                // The driver's byte is cast as is, so a code with no SensorType member comes back
                // as that bare number.
                return (SensorType)sensor;
            }
            set
            {
                SensorCableException.ThrowIfError(SensorCableDllAdapter.SetSensorType(_Connection.PortHandle, _SlaveAddr, (byte)value));
            }
        }

        public bool SensorBusy
        {
            get
            {
                byte busy;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetSensorBusy(_Connection.PortHandle, _SlaveAddr, out busy));
                return busy != 0;
            }
        }

        public bool Termination
        {
            get
            {
                byte on;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetTermination(_Connection.PortHandle, _SlaveAddr, out on));
                return on != 0;
            }
            set
            {
                // The driver takes 1 for on and 0 for off.
                SensorCableException.ThrowIfError(SensorCableDllAdapter.SetTermination(_Connection.PortHandle, _SlaveAddr, value ? (byte)1 : (byte)0));
            }
        }

        /// <summary> Reply delay in microseconds. </summary>
        public ushort ReplyDelay
        {
            get
            {
                ushort delay;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetReplyDelay(_Connection.PortHandle, _SlaveAddr, out delay));
                return delay;
            }
            set
            {
                SensorCableException.ThrowIfError(SensorCableDllAdapter.SetReplyDelay(_Connection.PortHandle, _SlaveAddr, value));
            }
        }

        public void StartSingleMeasurement()
        {
            SensorCableException.ThrowIfError(SensorCableDllAdapter.StartSingleMeasurement(_Connection.PortHandle, _SlaveAddr));
        }

        /// <summary>
        /// Returns 0 when every check passed, else one bit per failed check.
        /// </summary>
        public ushort DeviceSelftest()
        {
            ushort result;
            SensorCableException.ThrowIfError(SensorCableDllAdapter.DeviceSelftest(_Connection.PortHandle, _SlaveAddr, out result));
            return result;
        }

        public ushort ReadRegister(TitanRegister aRegister)
        {
            ushort value;
            // The register goes out as its byte value, so CalibrationSetupRegister sends 2.
            SensorCableException.ThrowIfError(SensorCableDllAdapter.ReadSensorRegister(_Connection.PortHandle, _SlaveAddr, (byte)aRegister, out value));
            return value;
        }

        /// <summary>
        /// Calls aFunction until it returns 0. While it returns NO_NEW_VALUE it waits until
        /// millisecondsTimeout has passed (-1: no limit) and then throws TimeoutException; any other
        /// result throws SensorCableException.
        /// </summary>
        protected static T WaitForMeasurement<T>(MeasurementFunction<T> aFunction, int millisecondsTimeout)
        {
            // The deadline is fixed before the first call, so time spent inside the driver counts
            // toward it. For -1 the deadline lies in the past, but the check below skips it.
            DateTime deadline = DateTime.Now.AddMilliseconds(millisecondsTimeout);
            T measureResult;
            uint result;
            while ((result = aFunction(out measureResult)) != 0)
            {
                if (result != NO_NEW_VALUE) throw new SensorCableException(result);
                if (millisecondsTimeout != -1 && DateTime.Now > deadline) throw new TimeoutException("Timeout waiting for measurement");
                // A value ready on the first call returns with no sleep. Otherwise each poll waits
                // at least a millisecond, so the timeout is checked only between polls.
                Thread.Sleep(1);
            }
            return measureResult;
        }
    }
}
