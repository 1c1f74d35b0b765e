/*
 * Converts saved driver addressing data between feature versions 1 and 2, which differ only by the
 * personality item. ConversionPossible accepts source and target versions from 1 to 2 and refuses
 * a downgrade when the stored personality is above 1. ConvertData then adds or removes that item
 * and rewrites the version number in place.
 */
using Utility;

class FeatureConverter : FeatureGenerics.Interfaces.IFeatureConversion
{
    public bool ConversionPossible(FeatureGenerics.DataHandler.FeatureData data, int targetVersion)
    {
        // Going back to version 1 is only possible while the default personality is used.
        if (data.FeatureVersion == 2 && targetVersion == 1)
        {
            // For example, a stored personality of 3 blocks the downgrade, while 0 or 1 lets it
            // continue to the range check below.
            byte personality = (byte)data.ItemData[FeatureSet.DriverAddressing.Personality].FeatureData.Rows[0][FeatureSet.DriverAddressing.Personality];

            if (personality > 1)
            {
                return false;
            }
        }

        // For example, 1 to 2 and 2 to 2 return true, while a source of 3 or a target of 0 returns
        // false.
        if (data.FeatureVersion >= 1 && data.FeatureVersion <= 2 && targetVersion >= 1)
        {
            return targetVersion <= 2;
        }

        return false;
    }

    public void ConvertData(FeatureGenerics.DataHandler.FeatureData data, int targetVersion, System.Collections.Generic.List<string> warnings)
    {
        // Equal versions leave the data unchanged.
        if (data.FeatureVersion < targetVersion)
        {
            AddData(data, targetVersion);
        }
        else if (data.FeatureVersion > targetVersion)
        {
            RemoveData(data, targetVersion);
        }
    }

    private void AddData(FeatureGenerics.DataHandler.FeatureData data, int targetVersion)
    {
        // Only version 1 sources gain data; any other source version passes through unchanged.
        switch (data.FeatureVersion)
        {
            case 1:
                if (targetVersion > 1)
                {
                    AddDataV2(data);
                }
                break;
        }
    }

    private void RemoveData(FeatureGenerics.DataHandler.FeatureData data, int targetVersion)
    {
        switch (data.FeatureVersion)
        {
            case 2:
                if (targetVersion < 2)
                {
                    RemoveDataV2(data);
                }
                break;
        }
    }

    #region Conversion Functions between every version
    private void AddDataV2(FeatureGenerics.DataHandler.FeatureData data)
    {
        // The version is set before the item check, so data that already holds a personality item
        // is still marked as version 2.
        data.FeatureVersion = 2;
        if (!data.ItemData.ContainsKey(FeatureSet.DriverAddressing.Personality))
        {
            var dataTable = new System.Data.DataTable(FeatureSet.DriverAddressing.Personality);
            dataTable.Columns.Add(FeatureSet.DriverAddressing.Personality, typeof(byte));
            // The default personality 1 is the highest value that ConversionPossible still lets
            // through on a downgrade, so an upgrade followed by a downgrade passes that check.
            dataTable.Rows.Add(1);

            var itemData = new FeatureGenerics.DataHandler.FeatureItemData()
            {
                ItemName = FeatureSet.DriverAddressing.Personality,
                FeatureData = dataTable
            };
            data.ItemData.Add(itemData.ItemName, itemData);
        }
    }

    private void RemoveDataV2(FeatureGenerics.DataHandler.FeatureData data)
    {
        // Dropping the item discards the personality value, which is why ConversionPossible
        // refuses this path for values above 1.
        data.FeatureVersion = 1;
        if (data.ItemData.ContainsKey(FeatureSet.DriverAddressing.Personality))
        {
            data.ItemData.Remove(FeatureSet.DriverAddressing.Personality);
        }
    }

    #endregion
}
