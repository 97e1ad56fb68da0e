/*
 * Role for setting the current limit of a device as a float.
 */
namespace DeviceDriverRoles
{
    public interface ISetCurrentLimit : IDeviceRole
    {
        void SetCurrentLimit(float current);
    }
}
