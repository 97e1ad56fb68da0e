/*
 * Role that reads resistance as a nullable float.
 */
using DeviceDriverRoles;
using System;
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public interface IGetResistance : IDeviceRole
    {
        Nullable<Single> GetResistance ();
    }
}
