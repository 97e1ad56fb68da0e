using System;

namespace DeviceDriverRoles
{
    /// <summary>
    /// When a value lies below the device's detection floor, that floor is returned instead of
    /// null.
    /// </summary>
    public interface IGetGasConcentration : IDeviceRole
    {
        /// <summary>
        /// Returns the last measured concentration in ppm.
        /// If the device can only tell that a variable is below a specific minimum, the minimum is returned.
        /// </summary>
        /// <returns>Current gas concentration in ppm.</returns>
        Nullable<double> GetGasConcentration();
    }
}
