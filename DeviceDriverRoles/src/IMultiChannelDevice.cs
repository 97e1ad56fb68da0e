/*
 * Role for selecting one channel from a set of available channel numbers.
 */
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public interface IMultiChannelDevice : IDeviceRole
    {
	    int SelectedChannel { get; set; }
	    int[] AvailableChannels { get; set; }
    }
}
