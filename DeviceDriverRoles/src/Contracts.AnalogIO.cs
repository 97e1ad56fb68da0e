/*
 * Role for reading and writing analog channels one at a time, or reading all channels at once
 * keyed by integer channel.
 */
using System.Collections.Generic;
using DeviceDriverRoles;

namespace DeviceDriverRoles
{
    public interface IAnalogIOPorts : IDeviceRole
    {
        float? ReadIOPort(short channel);
        void WriteIOPort(short channel, float voltage);
        Dictionary<int, float> ReadAllChannels();
    }
}
