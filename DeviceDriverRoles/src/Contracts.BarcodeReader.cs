/*
 * Role for devices that return a barcode as a string.
 */
namespace DeviceDriverRoles
{
    public interface IGetBarcode : IDeviceRole
    {
        string GetBarcode();
    }
}
