/*
 * Role for starting and stopping a device operation.
 */
using System.Diagnostics.Contracts;
namespace DeviceDriverRoles
{
    public interface IOperationControl : IDeviceRole
    {
        void Start();
        void Stop();
    }
}
