/*
 * Pairs a log source name with its unit, both set only by the constructor.
 */
namespace DeviceDriverRoles
{
    public class LogSourceInfo
    {
        public string SourceName { get; private set; }
        public string Unit { get; private set; }

        /// <summary>
        /// Arguments are stored unchecked, so null or empty values pass through.
        /// </summary>
        public LogSourceInfo(string sourceName, string unit)
        {
            SourceName = sourceName;
            Unit = unit;
        }
    }
}
