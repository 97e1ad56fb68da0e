using System;

namespace DeviceDriverRoles
{
    /// <summary>
    /// Sets the saturation temperature.
    /// </summary>
    public interface ISetSaturationTemperature : IDeviceRole
    {
        void SetSaturationTemperature(double aTemperature);
    }

    /// <summary>
    /// Read the value together with GetThicknessUnit, because the unit can vary.
    /// </summary>
    public interface IGetThickness : IDeviceRole
    {
        /// <summary>
        /// Gets the Value for the thickness of a measured layer
        /// </summary>
        /// <returns>Thickness value in unit defined by GetThicknessUnit.</returns>
        Double? GetThickness();

        ThicknessUnit GetThicknessUnit();
    }
}
