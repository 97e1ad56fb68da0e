using System;

namespace DeviceDriverRoles
{
    /// <summary>
    /// Returns the setpoint, not the measured value; null when none is available.
    /// </summary>
    public interface IGetTemperatureSetpoint : IDeviceRole
    {
        /// <summary>
        /// Gets the nominal value of the temperature set point in Degree Celsius
        /// </summary>
        /// <returns></returns>
        Nullable<double> GetTemperatureSetpoint();
    }
}
