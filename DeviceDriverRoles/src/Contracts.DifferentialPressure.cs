/*
 * Separate set and get roles for differential pressure, so a device can implement either one
 * alone.
 */
using System;

namespace DeviceDriverRoles
{
    public interface ISetDifferentialPressure : IDeviceRole
    {
        void SetDifferentialPressure(double pressure);
    }

    public interface IGetDifferentialPressure : IDeviceRole
    {
        Nullable<double> GetDifferentialPressure();
    }
}
