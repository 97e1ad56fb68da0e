/*
 * Supplies a LogSourceInfo preset that passes "Actions" and an empty string to its base
 * constructor.
 */
namespace DeviceDriverRoles
{
    public class ActionLogSourceInfo : LogSourceInfo
    {
        public ActionLogSourceInfo() : base("Actions", string.Empty) { }
    }
}
