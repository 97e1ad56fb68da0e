/*
 * Bundles the voltage, current-limit and measurement roles into one power supply contract, and
 * adds output switching and reset.
 */
using System;

namespace DeviceDriverRoles
{
    public interface IPowerSupplyDevice : 
        ISetVoltage,
        ISetCurrentLimit,
        IGetVoltageAndCurrent,
        IGetVoltage,
        IGetCurrent,
        IDeviceRole,
        IDisposable
    {
        void OutputOn();
        void OutputOff();
        void Reset();
    } 
}
