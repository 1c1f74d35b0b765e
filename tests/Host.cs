/*
 * Builds one plug-in setup per test, joined as the host joins it: a view model of the given
 * version, initialised with the given personality count, and its data handler. The handler gets a
 * script over this Host's own MemoryBankDriver and one node that serves for both reading and
 * writing. The constructor also records the bank and offsets where that version keeps its values,
 * so a test can seed the driver with SetMemory and inspect it with Memory, without going through
 * the handler. Handler errors are collected in Errors rather than printed.
 */
using System.Collections.Generic;
using CommLayer;
using DeviceLayerInterface.FeatureProperties;
using FeatureDriverAddressing;
using FeatureGenerics.DataHandler;
using NetworkLayout;
using Utility;

/// <summary>Joins the plug-in as the host does: view model, data handler, script and driver.</summary>
internal sealed class Host
{
    public readonly FeatureDriverAddressing.FeatureDriverAddressing Plugin = new FeatureDriverAddressing.FeatureDriverAddressing();
    public readonly MemoryBankDriver Driver = new MemoryBankDriver();
    public readonly NetworkNode Node = new NetworkNode();
    public readonly DriverAddressingViewModel ViewModel;
    public readonly FeatureDataHandlerBase Handler;
    public readonly List<string> Errors = new List<string>();
    public readonly ushort Bank;
    public readonly byte DmxOffset, GroupSizeOffset, GroupAddressOffset;

    public Host(int version, byte? personalities = null)
    {
        ViewModel = (DriverAddressingViewModel)Plugin.GetViewModel(version);
        Plugin.InitializeViewModel(new PropertiesDriverAddressing { NrOfDmxPersonalities = personalities }, ViewModel);
        Handler = Plugin.GetDataHandler(ViewModel);
        Handler.Script = Plugin.GetScript(StringLookup.cg(version == 1 ? 23985 : 24026), Driver);
        Handler.ReadNode = Node;
        Handler.WriteNode = Node;
        Handler.ErrorMessage += (message, detailedMessage) => Errors.Add(message);
        // Version 1 takes its bank and offsets from ConstantLookup. Every other version, not only
        // 2, takes the DriverPTPAddressingLayout offsets in the UL_MB_DRIVER_PTP_ADDRESSING bank.
        if (version == 1)
        {
            (Bank, DmxOffset, GroupSizeOffset, GroupAddressOffset) = ((ushort)ConstantLookup.cj(11), (byte)ConstantLookup.cj(12), (byte)ConstantLookup.cj(9), (byte)ConstantLookup.cj(7));
        }
        else
        {
            (Bank, DmxOffset, GroupSizeOffset, GroupAddressOffset) = ((ushort)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING, (byte)DriverPTPAddressingLayout.DMX_ADDRESS,
                (byte)DriverPTPAddressingLayout.GROUPSIZE, (byte)DriverPTPAddressingLayout.GROUPADDRESS);
        }
    }

    public IFileDataHandler Files { get { return (IFileDataHandler)Handler; } }

    /// <summary>
    /// Reads the driver's bytes directly, bypassing the script, and needs no unlock. The result is
    /// a fresh copy, so changing it does not change the bank.
    /// </summary>
    public byte[] Memory(byte offset, byte length)
    {
        return Driver.ReadMemoryBank(Node, Bank, offset, length).Data;
    }

    /// <summary>
    /// MemoryBankDriver refuses a write to a locked bank, so the bank is unlocked for this one
    /// write and then locked again, the state the driver starts in. The offset plus the data length
    /// must fit in the bank's buffer, or CopyTo throws.
    /// </summary>
    public void SetMemory(byte offset, params byte[] data)
    {
        Driver.UnlockMemoryBank(Node, Bank);
        Driver.WriteMemoryBank(Node, Bank, offset, data);
        Driver.LockMemoryBank(Node, Bank);
    }

    /// <summary>
    /// Sets the values through the view model only, with no range check. An out-of-range value
    /// stays in the model and only shows up on a later write or save, as RuleTests expects.
    /// </summary>
    public void SetValues(int dmxAddress, int groupSize, int groupAddress)
    {
        ViewModel.DmxAddress.Value = dmxAddress;
        ViewModel.GroupSize.Value = groupSize;
        ViewModel.GroupAddress.Value = groupAddress;
    }
}
