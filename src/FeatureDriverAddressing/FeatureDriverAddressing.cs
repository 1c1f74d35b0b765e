using CommLayer;
using Utility;
using Utility.Types;
using DeviceLayerInterface;
using FeatureGenerics.Scripts;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureDriverAddressing;
using NetworkLayout;

namespace FeatureDriverAddressing
{
    #region Feature stuff
    /// <summary>
    /// The concrete implementation of the DriverAddressing feature.
    /// </summary>
    public class FeatureDriverAddressing : IFeaturePlugin
    {
        /// <summary>
        /// Gets the feature identifier.
        /// </summary>
        /// <value>
        /// The feature identifier.
        /// </value>
        public string FeatureId
        {
            // This is the same id that GetViewModel passes to the view model, so the plugin and
            // its view models report one feature id.
            get { return FeatureSet.DriverAddressing.FeatureId; }
        }

        /// <summary>
        /// Gets the script for the FeatureId and CommunicationManager
        /// </summary>
        /// <param name="scriptId"><see cref="string">FeatureId of the script to retrieve</see></param>
        /// <param name="commManager"><see cref="ICommunicationManager">ICommunicationManager</see> to use for parsing messages and communicating with the device.</param>
        /// <param name="specialParametersObject">Optional parameter used for supplying non-standard parameters for scripts that need them, otherwise null or empty</param>
        /// <returns>
        /// The script to use for the device
        /// </returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
        {
            // The script is picked by matching the id exactly. Only the two ids here produce a
            // script.
            if (scriptId == StringLookup.cg(23985))
            {
                return new BaseAddressingDriver(commManager);
            }

            if (scriptId == StringLookup.cg(24026))
            {
                return new PersonalityAddressingDriver(commManager);
            }

            // An unrecognised script id gives null rather than throwing, so callers must check the
            // result before they use it.
            return null;
        }

        /// <summary>
        /// Gets the view model for the specified feature id, with the specified readable name and feature version.
        /// </summary>
        /// <param name="featureVersion">The version of this instance of feature.</param>
        /// <param name="featureId">The feature identifier.</param>
        /// <param name="readableName">The name of the feature.</param>
        /// <param name="specialParametersObject">Optional parameter used for supplying non-standard parameters for viewmodels that need them, otherwise null or empty</param>
        /// <returns>
        /// The view model to display to the user.
        /// </returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null)
        {
            // The featureId and readableName arguments are ignored. Every view model is built with
            // this feature's fixed id and short name, and only featureVersion is taken from the
            // caller.
            return new DriverAddressingViewModel(FeatureSet.DriverAddressing.FeatureId, FeatureSet.DriverAddressing.ShortName, featureVersion);
        }

        /// <summary>
        /// Initializes the view model based on the properties of the device and sets default values for items for UI
        /// </summary>
        /// <param name="properties">The feature set device to create the view model for.</param>
        /// <param name="viewModel">The view model to initialize.</param>
        /// <param name="readNode">Optional node read from the device, otherwise null</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // Initialisation is handed entirely to the validator. readNode is not used, so values
            // read from a device play no part in this step.
            DriverAddressingValidator.ValidateProperties(properties, viewModel);
        }

        /// <summary>
        /// Gets the data handler to watch over bindings and look for changes
        /// </summary>
        /// <param name="viewModel">Instance of <see cref="FeatureViewModel">FeatureViewModel</see> to process for data</param>
        /// <param name="featureSet">Instance of <see cref="IFeatures">IFeatures</see> to pass to data handler, or null</param>
        /// <param name="privilegesData">Instance of <see cref="PrivilegesData">PrivilegesData</see> to pass to data handler, or null</param>
        /// <returns>The data handler to use for this feature, otherwise null if none</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The "as" cast gives null for any view model that is not a DriverAddressingViewModel,
            // and that null is passed on to the data handler without a check.
            return new DriverAddressingDataHandler(viewModel as DriverAddressingViewModel);
        }
    }
    #endregion
}
