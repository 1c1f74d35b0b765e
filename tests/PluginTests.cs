/*
 * Runs each main plug-in job once as a host would: picking a script by id, the view model's
 * defaults and ranges, the personality count taken from device properties, reading from and
 * writing to the driver's memory, saving and converting feature data, the banks each script uses,
 * the defaults lists and change events. Most tests build a Host so they can seed or check the
 * driver's bytes at that version's own bank and offsets.
 */
using System.Collections.Generic;
using CommLayer;
using DeviceLayerInterface.FeatureProperties;
using FeatureDriverAddressing;
using Utility;
using Xunit;

/// <summary>One test a job, through the plug-in as the host joins it.</summary>
public class PluginTests
{
    /// <summary>
    /// Taken from the version 2 layout for both versions. In version 1's bank this offset holds
    /// none of version 1's values.
    /// </summary>
    private static readonly byte PersonalityOffset = (byte)DriverPTPAddressingLayout.PERSONALITY;
    private readonly FeatureDriverAddressing.FeatureDriverAddressing _plugin = new FeatureDriverAddressing.FeatureDriverAddressing();

    [Fact]
    public void GetScriptPicksTheDriverByItsId()
    {
        var driver = new MemoryBankDriver();
        var baseScript = _plugin.GetScript(StringLookup.cg(23985), driver);
        var personalityScript = _plugin.GetScript(StringLookup.cg(24026), driver);

        Assert.NotNull(baseScript);
        Assert.NotNull(personalityScript);
        Assert.NotEqual(baseScript.GetType(), personalityScript.GetType());
        // An id that matches neither script gives null, not an exception.
        Assert.Null(_plugin.GetScript(StringLookup.cg(1), driver));
    }

    [Fact]
    public void GetViewModelGivesTheDefaultsAndRanges()
    {
        var model = (DriverAddressingViewModel)_plugin.GetViewModel(2);

        Assert.Equal((FeatureSet.DriverAddressing.FeatureId, 2), (model.FeatureId, model.FeatureVersion));
        // Ranges are shown as (value, Min, Max). DMX runs from 1 to 512, while group size and
        // group address both start at 0.
        Assert.Equal((1, 1, 512), (model.DmxAddress.Value, model.DmxAddress.Min, model.DmxAddress.Max));
        // 16 is the personality ceiling before InitializeViewModel has supplied a device count.
        Assert.Equal(((byte)1, (byte)1, (byte)16), (model.Personality.Value, model.Personality.Min, model.Personality.Max));
        Assert.Equal((2, 0, 128), (model.GroupSize.Value, model.GroupSize.Min, model.GroupSize.Max));
        Assert.Equal((1, 0, 128), (model.GroupAddress.Value, model.GroupAddress.Min, model.GroupAddress.Max));
        Assert.Equal("DMX address", model.DmxAddress.Label);
        Assert.True(model.IsValid);
    }

    [Fact]
    public void InitializeViewModelGivesVersion2TheDevicesPersonalities()
    {
        var withCount = (DriverAddressingViewModel)_plugin.GetViewModel(2);
        var withoutCount = (DriverAddressingViewModel)_plugin.GetViewModel(2);
        var version1 = (DriverAddressingViewModel)_plugin.GetViewModel(1);

        _plugin.InitializeViewModel(new PropertiesDriverAddressing { NrOfDmxPersonalities = 4 }, withCount);
        _plugin.InitializeViewModel(new PropertiesDriverAddressing(), withoutCount);
        _plugin.InitializeViewModel(new PropertiesDriverAddressing { NrOfDmxPersonalities = 4 }, version1);

        Assert.Equal((true, (byte)4), (withCount.HasPersonality, withCount.NrOfDmxPersonalities));
        // A device that reports no count (null) leaves version 2 with a single personality.
        Assert.Equal((true, (byte)1), (withoutCount.HasPersonality, withoutCount.NrOfDmxPersonalities));
        // Version 1 has no personality, and it keeps 16 even though the device reports 4.
        Assert.Equal((false, (byte)16), (version1.HasPersonality, version1.NrOfDmxPersonalities));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void ReadBringsTheDriversValuesIntoTempModel(int version)
    {
        var host = new Host(version, 4);
        // DMX address 300 is stored high byte first: 0x01 * 256 + 0x2C = 256 + 44 = 300.
        host.SetMemory(host.DmxOffset, 0x01, 0x2C);
        host.SetMemory(host.GroupSizeOffset, 8);
        host.SetMemory(host.GroupAddressOffset, 5);
        // Seeded for both versions. Version 1 is expected to ignore this byte and keep personality
        // 1.
        host.SetMemory(PersonalityOffset, 3);

        host.Handler.ReadConfiguration();

        var read = (DriverAddressingViewModelData)host.Handler.TempModel;
        Assert.Equal((300, 8, 5), (read.DmxAddress.Value, read.GroupSize.Value, read.GroupAddress.Value));
        Assert.Equal(version == 2 ? 3 : 1, read.Personality.Value);
        Assert.Empty(host.Errors);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void WritePutsTheValuesIntoTheDriversMemory(int version)
    {
        var host = new Host(version, 4);
        host.SetValues(300, 8, 5);
        host.ViewModel.Personality.Value = 3;

        host.Handler.WriteConfiguration();

        // The write must give the same high-byte-first pair that the read test seeds.
        Assert.Equal(new byte[] { 0x01, 0x2C }, host.Memory(host.DmxOffset, 2));
        Assert.Equal(new byte[] { 8 }, host.Memory(host.GroupSizeOffset, 1));
        Assert.Equal(new byte[] { 5 }, host.Memory(host.GroupAddressOffset, 1));
        if (version == 2)
        {
            Assert.Equal(new byte[] { 3 }, host.Memory(PersonalityOffset, 1));
        }
        Assert.Empty(host.Errors);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void SaveGivesTheItemsOfTheModelsVersion(int version)
    {
        var host = new Host(version, 4);
        host.SetValues(300, 8, 5);

        var data = host.Files.GetFeatureData(true);

        Assert.Equal((FeatureSet.DriverAddressing.FeatureId, version), (data.FeatureId, data.FeatureVersion));
        // Version 2 saves three items (DmxAddress, Personality, Grouping). Version 1 saves two,
        // with no Personality item.
        Assert.Equal(version == 2 ? 3 : 2, data.ItemData.Count);
        Assert.Equal(version == 2, data.ItemData.ContainsKey(FeatureSet.DriverAddressing.Personality));
        // The cell is compared as a boxed value, so it must hold an int for it to equal 300.
        Assert.Equal(300, data.ItemData[FeatureSet.DriverAddressing.DmxAddress].FeatureData.Rows[0][FeatureSet.DriverAddressing.DmxAddress]);
        // A single Grouping row carries both the GroupSize and GroupAddress columns.
        var grouping = data.ItemData[FeatureSet.DriverAddressing.Grouping].FeatureData.Rows[0];
        Assert.Equal((8, 5), ((int)grouping[FeatureSet.DriverAddressing.GroupSize], (int)grouping[FeatureSet.DriverAddressing.GroupAddress]));
    }

    [Fact]
    public void LoadConvertsVersion1DataToVersion2WithPersonality1()
    {
        var saving = new Host(1);
        saving.SetValues(300, 8, 5);
        var loading = new Host(2, 4);
        // Set to 3 first, so that getting 1 back shows the conversion from version 1 supplies
        // personality 1 rather than keeping the current value.
        loading.ViewModel.Personality.Value = 3;

        var loaded = (DriverAddressingViewModelData)loading.Files.SetFeatureData(saving.Files.GetFeatureData(true), true, true);

        Assert.Equal(2, loaded.FeatureVersion);
        Assert.Equal((300, (byte)1, 8, 5), (loaded.DmxAddress.Value, loaded.Personality.Value, loaded.GroupSize.Value, loaded.GroupAddress.Value));
        Assert.Empty(loading.Errors);
    }

    [Fact]
    public void UsedMemoryBanksNamesEachDriversBank()
    {
        var driver = new MemoryBankDriver();

        // Each script names exactly one bank: 5 for version 1, the PTP addressing bank for version
        // 2.
        Assert.Equal(new List<ushort> { 5 }, _plugin.GetScript(StringLookup.cg(23985), driver).UsedMemoryBanks());
        Assert.Equal(new List<ushort> { (ushort)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING }, _plugin.GetScript(StringLookup.cg(24026), driver).UsedMemoryBanks());
    }

    [Fact]
    public void DefaultsListSevenGroupSizesAndTheDisabledValue()
    {
        var model = (DriverAddressingViewModel)_plugin.GetViewModel(1);

        // The sequence is compared in order, so the keys must come out ascending, from 2 doubling
        // up to 128.
        Assert.Equal(new[] { 2, 4, 8, 16, 32, 64, 128 }, DriverAddressingViewModelDefaults.GroupSize.Keys);
        // DisabledDefaults must hold exactly one key, the model's DisabledValue.
        Assert.Equal(new[] { model.DisabledValue }, DriverAddressingViewModelDefaults.DisabledDefaults.Keys);
    }

    [Fact]
    public void ViewModelReportsEditsAndCopiesAndComparesWithTheDevice()
    {
        var model = (DriverAddressingViewModel)_plugin.GetViewModel(2);
        var fromDevice = (DriverAddressingViewModel)_plugin.GetViewModel(2);
        fromDevice.GroupSize.Value = 8;
        int changes = 0;
        model.ViewModelChanged += (sender, e) => changes++;

        // A changed value raises exactly one ViewModelChanged, relayed by Parameter_ValueChanged.
        model.DmxAddress.Value = 300;
        Assert.Equal(1, changes);
        // The device model differs in group size (8 against the default 2), and now in DMX address
        // too.
        Assert.False(model.EqualsViewModelFromDevice(fromDevice, true, true));

        // Each Copy override raises one change; no parameter raises its own.
        model.Copy(fromDevice);
        // Three is the one edit above plus two from Copy, even though Copy changes both the DMX
        // address and the group size.
        Assert.Equal(3, changes);
        // After the copy, the values and the enabled flag both match, so the comparison holds with
        // compareEnable true.
        Assert.True(model.EqualsViewModelFromDevice(fromDevice, true, true));
    }
}
