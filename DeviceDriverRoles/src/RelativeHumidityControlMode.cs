namespace DeviceDriverRoles
{
    /// <summary>
    /// Values are implicit from declaration order, starting at 0; inserting or reordering members
    /// changes the integer of every later mode, so any persisted or transmitted value would map to
    /// a different mode. The default value is SaturatorPressureBasedOnRh.
    /// </summary>
    public enum RelativeHumidityControlMode
    {
        /// <summary>
        /// Allows control via saturator pressure. RH is measured at the chamber.
        /// </summary>
        SaturatorPressureBasedOnRh,
        /// <summary>
        /// Allows control via saturator pressure. Dewpoint is measured at the chamber.
        /// </summary>
        SaturatorPressureBasedOnDewpoint,
        /// <summary>
        /// Allows control via saturator temperature. RH is measured at the chamber.
        /// </summary>
        SaturatorTemperatureBasedOnRh,
        /// <summary>
        /// Allows control via saturator temperature. Dewpoint is measured at the chamber.
        /// </summary>
        SaturatorTemperatureBasedOnDewpoint,
        /// <summary>
        /// Allows control via saturator temperature. RH is measured at the chamber.
        /// </summary>
        SaturatorTemperatureAtPressureBasedOnRh
    }
}
