/*
 * Serves the menu icons. Every getter calls Placeholder, so each read builds a fresh 24 by 24
 * bitmap rather than handing out a shared one.
 */
using System.Drawing;

namespace SensorCable_GuiComponents.Properties
{
    /// <summary>
    /// The icons of the menu items. Their art is missing: each is a blank placeholder image.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Placeholder()
        {
            // Bitmap(width, height) uses 32 bit ARGB with every pixel zero, so the image is fully
            // transparent.
            return new Bitmap(24, 24);
        }

        internal static Bitmap IconConnect { get { return Placeholder(); } }
        internal static Bitmap IconDisconnect { get { return Placeholder(); } }
        internal static Bitmap IconDeviceReset { get { return Placeholder(); } }
        internal static Bitmap IconFactoryReset { get { return Placeholder(); } }
        internal static Bitmap IconSaveFactoryDefaults { get { return Placeholder(); } }
        internal static Bitmap IconGetErrorState { get { return Placeholder(); } }
        internal static Bitmap IconFirmwareUpdate { get { return Placeholder(); } }
        internal static Bitmap IconShowInternalSignals { get { return Placeholder(); } }
    }
}
