/*
 * Role for reading an absolute pressure as a nullable value.
 */
using System;

namespace DeviceDriverRoles
{
    public interface IGetAbsolutePressure : IDeviceRole
    {
        Nullable<double> GetAbsolutePressure();
    }
}
