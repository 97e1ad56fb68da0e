/*
 * Role for valves that can be opened and closed.
 */
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public interface IValve : IDeviceRole
    {
        void Open();
        void Close();
    }
}
