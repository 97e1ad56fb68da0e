namespace DeviceDriverRoles
{
    /// <summary>
    /// Both members remain writable after construction.
    /// </summary>
    public class PrintedBarcode
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="PrintedBarcode"/> class
        /// </summary>
        public PrintedBarcode(BarcodeType barcodeType, string value)
        {
            this.BarcodeType = barcodeType;
            // Stored as given, with no check against the barcode type.
            Value = value;
        }

        public BarcodeType BarcodeType { get; set; }

        /// <summary>
        /// Gets or sets the barcode value
        /// </summary>
        public string Value { get; set; }
    }
    
    
}
