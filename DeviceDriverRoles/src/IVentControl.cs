/*
 * Role for switching a device's vent on and off.
 */
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public interface IVentControl : IDeviceRole
    {
        void VentOn();
        void VentOff();
    }
}
