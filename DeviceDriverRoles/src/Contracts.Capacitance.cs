/*
 * Reads capacitance as a nullable float; unlike most roles here, it does not extend IDeviceRole.
 */
using DeviceDriverRoles;
using System;

namespace DeviceDriverRoles
{
    public interface IGetCapacitance
    {
        Nullable<Single> GetCapacitance ();
    }
}
