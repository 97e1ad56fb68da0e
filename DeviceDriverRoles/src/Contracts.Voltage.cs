/*
 * Pairs roles for setting a voltage and reading it back as a nullable float.
 */
using System;

namespace DeviceDriverRoles
{
    
    public interface ISetVoltage : IDeviceRole
    {
        void SetVoltage(float voltage);
    }

    public interface IGetVoltage : IDeviceRole
    {
        Nullable<float> GetVoltage();
    }
}
