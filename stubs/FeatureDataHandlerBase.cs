// Stand-in for the host's FeatureGenerics data handler base: it joins a view model to a script and
// to the nodes the host reads from and writes to, and reports errors to the host.
using System;
using System.Data;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureGenerics.DataHandler
{
    public abstract class FeatureDataHandlerBase
    {
        private FeatureScript _script;

        protected FeatureDataHandlerBase(FeatureViewModel model, DriverAddressingNames feature)
        {
            Model = model;
            TempModel = (FeatureViewModel)model.Clone();
            FeatureId = feature.FeatureId;
        }

        /// <summary>Raised with a message and a detailed message for each error the handler reports.</summary>
        public event Action<string, string> ErrorMessage;

        public FeatureViewModel Model { get; }
        /// <summary>Holds the values read from the device.</summary>
        public FeatureViewModel TempModel { get; }
        public string FeatureId { get; }
        public NetworkNode ReadNode { get; set; }
        public NetworkNode WriteNode { get; set; }

        /// <summary>The script's tables report each added row through HandleFeatureDataReceived.</summary>
        public FeatureScript Script
        {
            get { return _script; }
            set
            {
                _script = value;
                foreach (var table in value.FeatureData)
                {
                    string featureName = table.Key;
                    table.Value.RowChanged += (sender, e) =>
                    {
                        if (e.Action == DataRowAction.Add)
                        {
                            HandleFeatureDataReceived(featureName);
                        }
                    };
                }
            }
        }

        public abstract void ReadConfiguration();
        public abstract void WriteConfiguration();
        public abstract void HandleFeatureDataReceived(string featureName);

        protected void ExecuteReadWriteFunction(Action function, string featureName)
        {
            try
            {
                function();
            }
            catch (Exception ex)
            {
                InvokeErrorMessage(ex.Message, featureName + ": " + ex);
            }
        }

        protected void InvokeErrorMessage(string message, string detailedMessage)
        {
            ErrorMessage?.Invoke(message, detailedMessage);
        }
    }
}
