using System;

namespace DeviceDriverRoles
{
    /// <summary>
    /// The summary comments say NaN, but the return type is nullable, so a caller must check for
    /// both.
    /// </summary>
    public interface IGetPosition : IDeviceRole
    {
        /// <summary>Get the position value (absolute or relative) for standard Device namely in X direction</summary>
        /// <returns>The position at the sensor in mm. <c>NaN</c> is returned if state is not Ok.</returns>
        /// 
        System.Nullable<double> GetXPosition();

        /// <summary>Get the position value (absolute or relative) for standard Device for Y direction</summary>
        /// <returns>The position in mm. Returns <c>NaN</c> if state is not Ok.</returns>
        Nullable<double> GetYPosition();

        /// <summary>
        /// get the x- and y- position in one command (prefer for massimo Speed up)
        /// </summary>
        /// <param name="posX">out: position in x</param>
        /// <param name="posY">out: position in y</param>
        void GetPosition(out Nullable<double> posX, out Nullable<double> posY);
    }
}
