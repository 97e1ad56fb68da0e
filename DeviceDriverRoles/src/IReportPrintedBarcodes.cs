/*
 * Exposes a collection of the last printed barcodes.
 */
using System.Collections.Generic;

namespace DeviceDriverRoles
{
    public interface IReportPrintedBarcodes
    {
        ICollection<PrintedBarcode> LastPrintedBarcodes { get; }
    }
}
