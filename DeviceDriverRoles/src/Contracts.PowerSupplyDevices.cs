/*
 * Extends the power supply contract with current setting, a voltage limit and separate measurement
 * ranges for current and voltage. Listing the inherited interfaces again adds no members.
 */
using System;

namespace DeviceDriverRoles
{
    public interface ICurrentAndVoltagePowerSupplyDevice :
        IPowerSupplyDevice,
        ISetVoltage,
        ISetCurrentLimit,
        IGetVoltageAndCurrent,
        IGetVoltage,
        IGetCurrent,
        IDisposable,
        ISetCurrent,
        IDeviceRole
    {
        void SetVoltageLimit(float voltage);
        void SetCurrentMeasureRange(float current);
        void SetVoltageMeasureRange(float voltage);
    }
}
