/*
 * Classifies barcodes as one- or two-dimensional, with Unknown as the zero default.
 */
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public enum BarcodeType
    {
        Unknown = 0,
        OneDimensional = 1,
        TwoDimensional = 2
    } // Barcode

} // namespace
