/*
 * Extends the prober contract with lot-level wafer counts, retesting, cassette restore, and
 * loading wafers by serial number or by slot.
 */
using System;

namespace DeviceDriverRoles
{
    public interface ILotAwareProber : IProber, IDisposable
    {
        int GetTotalNumberOfWafers();
        int GetNumberOfUnprobedWafers();
        void RetestLot();
        bool LoadWafer(string aSerialNumber);
        void RestoreCassette();
        bool LoadWaferFromSlot(int aStartWaferSlot);
    }
}
