// Stand-in for the host's FeatureGenerics library: the plug-in and conversion interfaces, the saved
// feature data, and the messages that the plug-in formats.
using System.Collections.Generic;
using System.Data;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility.Types;

namespace FeatureGenerics
{
    public static class FeatureGenericStrings
    {
        public const string Script_FeatureValueNotWithinRange = "{0} is not within range {1}.";
        public const string DataHandler_Error_FeatureDataIsInvalid = "The data of feature {0} is invalid and is not saved.";
        public const string DataHandler_Error_LoadedDataIsNotValid = "The loaded data of feature {0} is not valid.";
        public const string DataHandler_Error_WhileLoadingFeatureValues = "Error while loading the values of feature {0}.";
        public const string Validator_ViewModelIsNull = "The view model is null.";
        public const string Validator_ViewModelTypeIncorrect = "The view model of feature {0} has an incorrect type.";
    }
}

namespace FeatureGenerics.Interfaces
{
    public interface IFeatures
    {
    }

    public interface IFeaturePlugin
    {
        string FeatureId { get; }
        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);
        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null);
        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);
        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);
    }

    public interface IFeatureConversion
    {
        bool ConversionPossible(FeatureData data, int targetVersion);
        void ConvertData(FeatureData data, int targetVersion, List<string> warnings);
    }
}

namespace FeatureGenerics.DataHandler
{
    public class FeatureData
    {
        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
        }

        public string FeatureId { get; }
        public int? FeatureIdExtension { get; }
        public int FeatureVersion { get; set; }
        public Dictionary<string, FeatureItemData> ItemData { get; } = new Dictionary<string, FeatureItemData>();
    }

    public class FeatureItemData
    {
        public string ItemName { get; set; }
        public DataTable FeatureData { get; set; }
    }

    public interface IFileDataHandler
    {
        bool IsDataValidForSaving();
        FeatureData GetFeatureData(bool allowSaving);
        FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);
    }
}
