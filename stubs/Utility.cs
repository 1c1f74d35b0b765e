// Stand-in for the host's Utility library: the feature names, memory banks and bank layout that
// the plug-in reads, and the PrivilegesData that the host may hand to a data handler.
namespace Utility
{
    public static class FeatureSet
    {
        public static readonly DriverAddressingNames DriverAddressing = new DriverAddressingNames();
    }

    public sealed class DriverAddressingNames
    {
        public string FeatureId { get { return "DriverAddressing"; } }
        public string ShortName { get { return "Driver addressing"; } }
        public string DmxAddress { get { return "DmxAddress"; } }
        public string Personality { get { return "Personality"; } }
        public string Grouping { get { return "Grouping"; } }
        public string GroupSize { get { return "GroupSize"; } }
        public string GroupAddress { get { return "GroupAddress"; } }
    }

    public enum UtilityLayerMemoryBanks
    {
        UL_MB_DRIVER_PTP_ADDRESSING = 9
    }

    /// <summary>Offsets in the UL_MB_DRIVER_PTP_ADDRESSING bank, and the byte order of the DMX address.</summary>
    public enum DriverPTPAddressingLayout
    {
        DMX_ADDRESS = 0,
        PERSONALITY = 2,
        GROUPSIZE = 3,
        GROUPADDRESS = 4,
        HIGH_BYTE = 0,
        LOW_BYTE = 1
    }
}

namespace Utility.Types
{
    public class PrivilegesData
    {
    }
}
