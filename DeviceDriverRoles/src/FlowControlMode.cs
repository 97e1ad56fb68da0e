/*
 * Flow control modes; Always is the zero default.
 */
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public enum FlowControlMode
    {
        Always = 0,
        Never = 1,
        Triggered = 2
    }
}
