using System.Diagnostics.Contracts;
namespace DeviceDriverRoles
{
    /// <summary>
    /// Zeroes each axis independently.
    /// </summary>
    public interface ISetZeroPosition : IDeviceRole
    {

        /// <summary>
        /// setzt die X-Position des IGetPosition-Objektes auf Null
        /// </summary>
        void SetXPositionToZero();

        /// <summary>
        /// setzt die Y-Position des IGetPosition-Objektes auf Null
        /// </summary>
        void SetYPositionToZero();
    }
}
