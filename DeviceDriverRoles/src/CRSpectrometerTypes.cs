/*
 * Declares two value sets, thickness units and wafer states, with no logic of their own.
 */
namespace DeviceDriverRoles
{
    #region |   Enumerated Types    |

    public enum ThicknessUnit
    {
        None,
        mm,
        um,
        nm
    }

    #endregion // Enumerated Types

    #region |   Classes/Structures  |

    /// <summary>
    /// Used to track the wafer states.
    /// </summary>
    public enum WaferStates
    {
        /// <summary>
        /// Each wafer state is a distinct power of two, listed out of numeric order; None alone is
        /// zero.
        /// </summary>
        WaferIsProfiled = 4, //4
        WaferIsOnChuck = 2, //2
        WaferIsAligned = 8, //8
        ChuckInZupPosition = 16, //16
        NoWaferPresent = 1, //1
        None = 0 //0
    }
    #endregion // Classes/Structures
}
