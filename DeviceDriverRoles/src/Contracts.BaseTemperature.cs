using System;

namespace DeviceDriverRoles
{
    /// <summary>
    /// Actual temperature in degrees Celsius; null when no reading is available.
    /// </summary>
    public interface IGetTemperature : IDeviceRole
    {
        /// <summary>
        /// returns the value in degree celsius, it's the actual Temperature (not of the Setpoint=
        /// </summary>
        /// <returns></returns>
        Nullable<double> GetTemperature();
    }
}
