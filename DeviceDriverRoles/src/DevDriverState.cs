/*
 * Driver progress states, as returned by GetDriverState; None is the zero default.
 */
namespace DeviceDriverRoles
{
    public enum DevDriverState
    {
        None = 0,
        Pending = 1,
        Complete = 2,
        Error = 4,
        Canceled = 8
    }
}
