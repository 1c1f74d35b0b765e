/*
 * Pins the rules and error paths behind the plug-in's jobs. An out-of-range value is reported once
 * and keeps only its own item out of the driver. Version 2 data loads into version 1 only with
 * personality 1. Unknown versions and missing items are refused. Loading without configuration
 * keeps the current values. An invalid model saves no items. InitializeViewModel rejects a null
 * model or one of another type. Errors are counted through Host.Errors, so each case also fixes
 * how many messages a failure gives.
 */
using System;
using DeviceLayerInterface.FeatureProperties;
using FeatureDriverAddressing;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Theory]
    [InlineData(600, 4, 3, true)]
    [InlineData(300, 200, 3, false)]
    [InlineData(300, 100, 200, false)]
    [InlineData(300, 4, 5, false)]
    public void AValueOutOfRangeIsReportedAndItsItemIsNotWritten(int dmxAddress, int groupSize, int groupAddress, bool dmxRefused)
    {
        var host = new Host(1);
        host.SetValues(dmxAddress, groupSize, groupAddress);

        host.Handler.WriteConfiguration();

        // Each case breaks a single item, so exactly one error is expected.
        Assert.Single(host.Errors);
        // new byte[2] is two zero bytes: the bank starts zeroed and was never written.
        Assert.Equal(dmxRefused ? new byte[2] : new byte[] { 0x01, 0x2C }, host.Memory(host.DmxOffset, 2));
        Assert.Equal(dmxRefused ? groupSize : 0, host.Memory(host.GroupSizeOffset, 1)[0]);
        Assert.Equal(dmxRefused ? groupAddress : 0, host.Memory(host.GroupAddressOffset, 1)[0]);
    }

    [Fact]
    public void Version2DataGoesToVersion1OnlyWithPersonality1()
    {
        var saving = new Host(2, 4);
        var loading = new Host(1);
        saving.ViewModel.Personality.Value = 2;

        // Personality 2 cannot be expressed in version 1, so the load gives null and reports one
        // error.
        Assert.Null(loading.Files.SetFeatureData(saving.Files.GetFeatureData(true), true, true));
        Assert.Single(loading.Errors);

        saving.ViewModel.Personality.Value = 1;
        var data = saving.Files.GetFeatureData(true);
        Assert.NotNull(loading.Files.SetFeatureData(data, true, true));
        // The conversion rewrites the caller's FeatureData in place: its version becomes 1 and its
        // Personality item is dropped.
        Assert.Equal(1, data.FeatureVersion);
        Assert.False(data.ItemData.ContainsKey(FeatureSet.DriverAddressing.Personality));
        // Still one error: the successful load adds none.
        Assert.Single(loading.Errors);
    }

    [Fact]
    public void LoadRefusesUnknownVersionsAndMissingItems()
    {
        var host = new Host(1);
        // Versions 0 and 3 are unknown. Each pass takes fresh data, because the previous pass
        // changed its own copy.
        foreach (int version in new[] { 0, 3 })
        {
            var data = host.Files.GetFeatureData(true);
            data.FeatureVersion = version;
            Assert.Null(host.Files.SetFeatureData(data, true, true));
        }
        foreach (string item in new[] { FeatureSet.DriverAddressing.DmxAddress, FeatureSet.DriverAddressing.Grouping })
        {
            var data = host.Files.GetFeatureData(true);
            data.ItemData.Remove(item);
            Assert.Null(host.Files.SetFeatureData(data, true, true));
        }
        // Two refused versions plus two missing items: 2 + 2 = 4 errors.
        Assert.Equal(4, host.Errors.Count);
    }

    [Fact]
    public void LoadWithoutConfigurationKeepsTheCurrentValues()
    {
        var host = new Host(1);
        host.SetValues(300, 8, 5);
        var data = host.Files.GetFeatureData(true);
        host.SetValues(20, 4, 3);

        // With allowLoadingConfiguration false, the saved 300, 8 and 5 are not applied, and the
        // model keeps 20, 4 and 3.
        var loaded = (DriverAddressingViewModelData)host.Files.SetFeatureData(data, true, false);

        Assert.Equal((20, 4, 3), (loaded.DmxAddress.Value, loaded.GroupSize.Value, loaded.GroupAddress.Value));
    }

    [Fact]
    public void AnInvalidModelSavesNoItemsAndReportsIt()
    {
        var host = new Host(1);
        // DMX 600 exceeds 512, so the model is invalid.
        host.SetValues(600, 8, 5);

        Assert.False(host.Files.IsDataValidForSaving());
        Assert.Empty(host.Files.GetFeatureData(true).ItemData);
        // Only one error over both calls: the check and the save together report once.
        Assert.Single(host.Errors);
    }

    [Fact]
    public void InitializeViewModelRefusesANullModelAndAModelOfAnotherFeature()
    {
        var plugin = new FeatureDriverAddressing.FeatureDriverAddressing();
        var properties = new PropertiesDriverAddressing();

        Assert.Throws<ArgumentException>(() => plugin.InitializeViewModel(properties, null));
        // A model of the wrong type surfaces as InvalidCastException, not as ArgumentException
        // like null.
        Assert.Throws<InvalidCastException>(() => plugin.InitializeViewModel(properties, new OtherViewModel()));
    }

    /// <summary>
    /// Only its type matters: Parameters stays null and Clone returns the same instance.
    /// </summary>
    private sealed class OtherViewModel : FeatureViewModel
    {
        public OtherViewModel() : base("Other", "Other", 1, null)
        {
        }

        public override void InitializeParameterDictionary()
        {
        }

        public override object Clone()
        {
            return this;
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            return false;
        }
    }
}
