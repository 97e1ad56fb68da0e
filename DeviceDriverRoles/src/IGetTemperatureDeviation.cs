/*
 * Reads a nullable temperature deviation; it does not derive from IDeviceRole.
 */
using System;

namespace DeviceDriverRoles
{
    public interface IGetTemperatureDeviation
    {
        Nullable<double> GetTemperatureDeviation();
    }
}
