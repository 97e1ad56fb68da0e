using System;

namespace DeviceDriverRoles
{
    /// <summary>
    /// Reads voltage and current in one command.
    /// </summary>
    public interface IGetVoltageAndCurrent : IDeviceRole
    {
        void GetVoltageAndCurrent(out Nullable<float> voltage, out Nullable<float> current);
    }
}
