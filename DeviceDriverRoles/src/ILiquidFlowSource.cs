/*
 * Liquid flow source role that adds named purge processes, a minimum volume and an injectable wait
 * action to flow setting.
 */
using System;
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public interface ILiquidFlowSource : ISetFlow, IDeviceRole
    {
        Action<TimeSpan, string> WaitMethod { get; set; }
        double MinVolume { get; set; }
        void ExecutePurgeProcess(string processName);
        bool IsProcessSpecified(string processName);
        bool PushForNegativeFlow { get; }
    }
}
