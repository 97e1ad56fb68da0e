/*
 * Role for setting a Lut index as a byte.
 */
namespace DeviceDriverRoles
{
    public interface ISetLutIndex : IDeviceRole
    {
        void SetLutIndex(byte lutIndex);
    }
}
