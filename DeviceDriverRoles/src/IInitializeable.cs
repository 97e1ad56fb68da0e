/*
 * Role exposing a single Initialize call for a device.
 */
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public interface IInitializeable : IDeviceRole
    {
        void Initialize();
    }
}
