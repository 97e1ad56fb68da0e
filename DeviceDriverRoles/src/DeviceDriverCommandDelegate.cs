/*
 * Declares a parameterless delegate with no return value for a device driver command.
 */
namespace DeviceDriverRoles
{
    public delegate void DeviceDriverCommandDelegate();
}
