/*
 * Log severities from Debug at 1 to Fatal at 5; no member has the value zero.
 */
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public enum DeviceDriverLogSeverity
    {
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Fatal = 5
    }
}
