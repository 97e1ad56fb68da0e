/*
 * Role that reads a frequency as a nullable float over a given number of events.
 */
using System;
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public interface IGetFrequency : IDeviceRole
    {
        Nullable<float> GetFrequency(int numberOfEvents);
    }
}
