/*
 * Moves driver addressing settings (DMX address, an optional personality, group size and group
 * address) between the view model, saved feature data and the device script. GetFeatureData packs
 * the model into one-row DataTables keyed by item name. SetFeatureData first converts loaded data
 * in place to the running feature version, then unpacks it into a clone of the model and validates
 * that clone. ReadConfiguration and WriteConfiguration issue one script call per item, and
 * HandleFeatureDataReceived copies returned columns into the temporary model. In every path the
 * personality item is handled only when HasPersonality is set or the item is present.
 */
using System;
using System.Data;
using DeviceLayerInterface.FeatureProperties;
using FeatureDriverAddressing;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

class DriverAddressingDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    /// <summary>
    /// Both properties cast the base models to the driver addressing type, so a base model of any
    /// other type makes these getters throw InvalidCastException.
    /// </summary>
    private DriverAddressingViewModelData Model { get { return (DriverAddressingViewModelData)base.Model; } }
    private DriverAddressingViewModelData TempModel { get { return (DriverAddressingViewModelData)base.TempModel; } }

    public DriverAddressingDataHandler(DriverAddressingViewModel model) : base(model, FeatureSet.DriverAddressing)
    {
    }

    /// <summary>
    /// Uses the same validity flag that GetFeatureData checks before packing any items.
    /// </summary>
    public bool IsDataValidForSaving()
    {
        return this.Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        // The header is always filled in, so an invalid model or allowSaving set to false still
        // yields a FeatureData that has no items.
        FeatureData data = new FeatureData(this.FeatureId, this.Model.FeatureIdExtension, this.Model.FeatureVersion);

        if (Model.IsValid)
        {
            if (allowSaving)
            {
                DataTable dmxAddressTable = new DataTable(FeatureSet.DriverAddressing.DmxAddress);
                dmxAddressTable.Columns.Add(FeatureSet.DriverAddressing.DmxAddress, typeof(int));
                // Table name, column name and item key are the same string, and SetFeatureData,
                // HandleFeatureDataReceived and the converter all read row 0 by that column name.
                FeatureItemData dmxAddressItemData = new FeatureItemData {ItemName = FeatureSet.DriverAddressing.DmxAddress, FeatureData = dmxAddressTable };
                data.ItemData.Add(dmxAddressItemData.ItemName, dmxAddressItemData);
                dmxAddressTable.Rows.Add(Model.DmxAddress.Value);

                // The validator sets HasPersonality only for feature versions above 1, so version
                // 1 data never gets a personality item.
                if (Model.HasPersonality)
                {
                    DataTable personalityTable = new DataTable(FeatureSet.DriverAddressing.Personality);
                    personalityTable.Columns.Add(FeatureSet.DriverAddressing.Personality, typeof(byte));
                    FeatureItemData personalityItemData = new FeatureItemData {ItemName = FeatureSet.DriverAddressing.Personality, FeatureData = personalityTable };
                    personalityTable.Rows.Add(Model.Personality.Value);
                    data.ItemData.Add(personalityItemData.ItemName, personalityItemData);
                }

                // DataTable that is used when saving data.
                DataTable groupingTable = new DataTable(FeatureSet.DriverAddressing.Grouping);
                // Grouping is a single row with two int columns, unlike the one-column address and
                // personality items.
                groupingTable.Columns.Add(FeatureSet.DriverAddressing.GroupSize, typeof(int));
                groupingTable.Columns.Add(FeatureSet.DriverAddressing.GroupAddress, typeof(int));
                FeatureItemData groupingItemData = new FeatureItemData {ItemName = FeatureSet.DriverAddressing.Grouping, FeatureData = groupingTable };
                data.ItemData.Add(groupingItemData.ItemName, groupingItemData);
                groupingTable.Rows.Add(Model.GroupSize.Value, Model.GroupAddress.Value);
            }
        }
        else
        {
            // An error is reported, yet the header-only data below is still returned to the
            // caller.
            string message = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, this.FeatureId);
            this.InvokeErrorMessage(message, null);
        }

        return data;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Loaded data is converted in place to the running version, so saved version 1 data loaded
        // into a version 2 model gains a personality item set to 1 before it is read.
        int runningVersion = this.Model.FeatureVersion;
        FeatureGenerics.Interfaces.IFeatureConversion conversion = new FeatureConverter();
        if (conversion.ConversionPossible(data, runningVersion))
        {
            try
            {
                System.Collections.Generic.List<string> warnings = new System.Collections.Generic.List<string>();
                conversion.ConvertData(data, runningVersion, warnings);
            }
            catch (Exception)
            {
                // Any exception from conversion is reported and turned into a null result, so
                // callers must handle null.
                string message = string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId);
                this.InvokeErrorMessage(message, null);
                return null;
            }
        }
        else
        {
            string message = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, data.FeatureId, data.FeatureVersion);
            this.InvokeErrorMessage(message, null);
            return null;
        }

        // Only address and grouping are required, because personality is missing from version 1
        // data.
        if (!data.ItemData.ContainsKey(FeatureSet.DriverAddressing.DmxAddress) ||
            !data.ItemData.ContainsKey(FeatureSet.DriverAddressing.Grouping))
        {
            string message = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId);
            this.InvokeErrorMessage(message, null);
            return null;
        }

        // Values go into a clone so the live model stays unchanged; with allowLoadingConfiguration
        // false the clone keeps the current values and is only revalidated.
        var loadedModel = (DriverAddressingViewModelData)this.Model.Clone();

        if (allowLoadingConfiguration)
        {
            var dataDmxAddress = data.ItemData[FeatureSet.DriverAddressing.DmxAddress];
            // The casts expect the column types written by GetFeatureData (int for address and
            // grouping, byte for personality); any other stored type throws, and nothing here
            // catches it.
            loadedModel.DmxAddress.Value = (int)dataDmxAddress.FeatureData.Rows[0][FeatureSet.DriverAddressing.DmxAddress];

            if (data.ItemData.ContainsKey(FeatureSet.DriverAddressing.Personality))
            {
                var dataPersonality = data.ItemData[FeatureSet.DriverAddressing.Personality];
                loadedModel.Personality.Value = (byte)dataPersonality.FeatureData.Rows[0][FeatureSet.DriverAddressing.Personality];
            }

            var dataGrouping = data.ItemData[FeatureSet.DriverAddressing.Grouping];
            loadedModel.GroupAddress.Value = (int)dataGrouping.FeatureData.Rows[0][FeatureSet.DriverAddressing.GroupAddress];
            loadedModel.GroupSize.Value = (int)dataGrouping.FeatureData.Rows[0][FeatureSet.DriverAddressing.GroupSize];
        }

        // Validation runs after every value is set, so checks that span several fields see the
        // loaded combination.
        loadedModel.Validate();
        return loadedModel;
    }

    #region Communication Handling
    public override void ReadConfiguration()
    {
        DriverAddressingScript addressingScript = (DriverAddressingScript)this.Script;
        // Personality is skipped when the model has none, matching the items GetFeatureData
        // writes.
        ExecuteReadWriteFunction(() => addressingScript.RequestDmxAddress(ReadNode), FeatureSet.DriverAddressing.DmxAddress);
        if (Model.HasPersonality)
        {
            ExecuteReadWriteFunction(() => addressingScript.RequestPersonality(ReadNode), FeatureSet.DriverAddressing.Personality);
        }
        ExecuteReadWriteFunction(() => addressingScript.RequestGroupings(ReadNode), FeatureSet.DriverAddressing.Grouping);
    }

    public override void WriteConfiguration()
    {
        DriverAddressingScript addressingScript = (DriverAddressingScript)this.Script;
        // Written values come from Model, while values read back from the device go into
        // TempModel.
        ExecuteReadWriteFunction(() => addressingScript.SetDmxAddress(Model.DmxAddress.Value, WriteNode), FeatureSet.DriverAddressing.DmxAddress);
        if (Model.HasPersonality)
        {
            ExecuteReadWriteFunction(() => addressingScript.SetPersonality(Model.Personality.Value, WriteNode), FeatureSet.DriverAddressing.Personality);
        }
        ExecuteReadWriteFunction(() => addressingScript.SetGroup(Model.GroupSize.Value, Model.GroupAddress.Value, WriteNode), FeatureSet.DriverAddressing.Grouping);
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
        // Columns are matched by name rather than by featureName, so one grouping table fills both
        // group size and group address, and a table with none of these columns changes nothing;
        // row 0 is read without checking the row count.
        System.Data.DataTable table = this.Script.GetData(featureName);

        if (table.Columns.Contains(FeatureSet.DriverAddressing.DmxAddress))
        {
            TempModel.DmxAddress.Value = (int)table.Rows[0][FeatureSet.DriverAddressing.DmxAddress];
        }
        if (table.Columns.Contains(FeatureSet.DriverAddressing.Personality))
        {
            TempModel.Personality.Value = (byte)table.Rows[0][FeatureSet.DriverAddressing.Personality];
        }
        if (table.Columns.Contains(FeatureSet.DriverAddressing.GroupSize))
        {
            TempModel.GroupSize.Value = (int)table.Rows[0][FeatureSet.DriverAddressing.GroupSize];
        }
        if (table.Columns.Contains(FeatureSet.DriverAddressing.GroupAddress))
        {
            TempModel.GroupAddress.Value = (int)table.Rows[0][FeatureSet.DriverAddressing.GroupAddress];
        }
    }
    #endregion
}
