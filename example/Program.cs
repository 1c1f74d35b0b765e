// A short host: it loads the plug-in, writes the given values to the driver stand-in, reads them
// back, saves them as feature data and loads that data into the other feature version.
// Usage: VERSION DMX GROUPSIZE GROUPADDRESS [PERSONALITY] [PERSONALITIES]
using System;
using System.Data;
using System.Linq;
using CommLayer;
using DeviceLayerInterface.FeatureProperties;
using FeatureDriverAddressing;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using NetworkLayout;

// A missing argument, or one that is not a number, throws here or below, before anything is
// written.
int version = int.Parse(args[0]);
var plugin = new FeatureDriverAddressing.FeatureDriverAddressing();
// The personality count comes only from a sixth argument. Without it the device reports no count
// (null).
var properties = new PropertiesDriverAddressing { NrOfDmxPersonalities = args.Length > 5 ? byte.Parse(args[5]) : null };

// The cast is needed because Print reads the four typed parameters.
var viewModel = (DriverAddressingViewModelData)plugin.GetViewModel(version);
plugin.InitializeViewModel(properties, viewModel);

// One node serves as both ReadNode and WriteNode, so the read below finds the bytes just written.
var node = new NetworkNode();
// The script id depends on the version: one lookup key for version 1's script, another for any
// other version.
var script = plugin.GetScript(StringLookup.cg(version == 1 ? 23985 : 24026), new MemoryBankDriver());
// Goes through the local GetDataHandler, so errors are printed to the console rather than thrown.
var handler = GetDataHandler(viewModel);
handler.Script = script;
handler.ReadNode = node;
handler.WriteNode = node;

Console.WriteLine("Memory banks: " + string.Join(", ", script.UsedMemoryBanks()));
Console.WriteLine("Group sizes: " + string.Join(", ", DriverAddressingViewModelDefaults.GroupSize.Keys));

// Each value goes through Parameter.Value with no range check here. A value out of range is
// reported through ErrorMessage when written or saved.
viewModel.DmxAddress.Value = int.Parse(args[1]);
viewModel.GroupSize.Value = int.Parse(args[2]);
viewModel.GroupAddress.Value = int.Parse(args[3]);
// Version 1 ignores a fifth argument. Without one, version 2 keeps its default personality.
if (version == 2 && args.Length > 4)
{
    viewModel.Personality.Value = byte.Parse(args[4]);
}
Print("Written", viewModel);
handler.WriteConfiguration();
handler.ReadConfiguration();
Print("Read back", (DriverAddressingViewModelData)handler.TempModel);
// Passes false for compareEnable and true for compareConfiguration, comparing the model with the
// values just read.
Console.WriteLine("Equal to the device: " + viewModel.EqualsViewModelFromDevice(handler.TempModel, false, true));

// Throws InvalidCastException if the plug-in's handler does not implement IFileDataHandler.
var fileHandler = (IFileDataHandler)handler;
FeatureData data = fileHandler.GetFeatureData(true);
Console.WriteLine("Saved version " + data.FeatureVersion + ":");
foreach (FeatureItemData item in data.ItemData.Values)
{
    // Each item table is expected to hold one row. An empty table would throw here.
    DataRow row = item.FeatureData.Rows[0];
    Console.WriteLine("  " + item.ItemName + ": " + string.Join(", ", item.FeatureData.Columns.Cast<DataColumn>().Select(c => c.ColumnName + " " + row[c])));
}
if (fileHandler.IsDataValidForSaving())
{
    // 3 - version picks the other version: 1 gives 2 and 2 gives 1.
    FeatureViewModel otherModel = plugin.GetViewModel(3 - version);
    plugin.InitializeViewModel(properties, otherModel);
    // This handler exists only to load the data, so it gets no script or nodes.
    var loaded = (DriverAddressingViewModelData)((IFileDataHandler)GetDataHandler(otherModel)).SetFeatureData(data, true, true);
    // Null means the data could not be loaded, for example version 2 data with a personality other
    // than 1 into version 1. The reason arrives as an error message.
    if (loaded != null)
    {
        Print("Loaded into version " + loaded.FeatureVersion, loaded);
    }
}

// Each handler made here gets its own console subscription to ErrorMessage.
FeatureDataHandlerBase GetDataHandler(FeatureViewModel model)
{
    FeatureDataHandlerBase dataHandler = plugin.GetDataHandler(model);
    dataHandler.ErrorMessage += (message, detailedMessage) => Console.WriteLine("Error: " + message);
    return dataHandler;
}

void Print(string title, DriverAddressingViewModelData model)
{
    Console.WriteLine($"{title}: {model.DmxAddress.Label} {model.DmxAddress.Value}, {model.Personality.Label} {model.Personality.Value}, "
        + $"{model.GroupSize.Label} {model.GroupSize.Value}, {model.GroupAddress.Label} {model.GroupAddress.Value}");
}
