/*
 * Role for reading a nullable weight, plus a separate boolean weight state.
 */
using System;

namespace DeviceDriverRoles
{
    public interface IGetWeight : IDeviceRole
    {
        Nullable<double> GetWeight();
        bool GetWeightState();
    }
}
