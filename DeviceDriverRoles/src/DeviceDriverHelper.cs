/*
 * DeviceDriverHelper declares no members.
 */
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public class DeviceDriverHelper
    {
    }
}
