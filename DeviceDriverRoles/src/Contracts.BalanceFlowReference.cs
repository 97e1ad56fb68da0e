/*
 * Role that exposes an underlying weight-reading device as its Balance.
 */
namespace DeviceDriverRoles
{
    public interface IBalanceFlowReference : IDeviceRole
    {
        IGetWeight Balance { get; }
    }
}
