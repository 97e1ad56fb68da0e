/*
 * Pairs roles for setting a current and reading it back as a nullable value.
 */
using System;

namespace DeviceDriverRoles
{
    public interface ISetCurrent : IDeviceRole
    {
        void SetCurrent(float current);
    }

    public interface IGetCurrent : IDeviceRole
    {
        Nullable<float> GetCurrent();
    }
}
