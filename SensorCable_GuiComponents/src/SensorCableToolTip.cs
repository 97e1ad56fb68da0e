using System.Windows.Forms;

namespace SensorCable_GuiComponents
{
    /// <summary>
    /// The tooltip of the panels.
    /// </summary>
    public class SensorCableToolTip : ToolTip
    {
    }
}
