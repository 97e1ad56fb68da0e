using System;

namespace DeviceDriverRoles
{
    /// <summary>
    /// A null reading means no valid value.
    /// </summary>
    public interface IGetFrostPoint : IDeviceRole
    {
        /// <summary>
        /// Gets the Frost-point Value in degree Celsius.
        /// This implementation does NOT measure the character of the dew point.
        /// </summary>
        /// <returns>Frost point value in degree celsius. <c>Nullable</c> of type double if state is not Ok.</returns>
        Nullable<double> GetFrostPoint();
    }
}
