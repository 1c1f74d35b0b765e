// Stand-in for the host's NetworkLayout and DeviceLayerInterface libraries: a node of the network,
// and the device properties that the host fills for a driver.
namespace NetworkLayout
{
    public class NetworkNode
    {
    }
}

namespace DeviceLayerInterface
{
    public interface IDeviceProperties
    {
    }
}

namespace DeviceLayerInterface.FeatureProperties
{
    public interface IPropertiesDriverAddressing : IDeviceProperties
    {
        byte? NrOfDmxPersonalities { get; }
    }

    public class PropertiesDriverAddressing : IPropertiesDriverAddressing
    {
        public byte? NrOfDmxPersonalities { get; set; }
    }
}
