using System.Collections.Generic;
using NetworkLayout;
using DeviceLayerInterface;
using CommLayerInterface;
using Utility;
using System;

/// <summary>
/// Driver addressing feature with personality support
/// </summary>
internal class PersonalityAddressingDriver : BaseAddressingDriver
{
    /// <summary>Constructors</summary>
    internal PersonalityAddressingDriver(CommLayer.ICommunicationManager commManager)
        : base(commManager)
    {
    }

    ///<summary>List of memory banks used by the Driver Addressing feature</summary>
    public override List<ushort> UsedMemoryBanks()
    {
        // This driver keeps all addressing values, including personality, in the point-to-point
        // addressing bank.
        List<ushort> mBanks = new List<ushort>()
        {
            (UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING
        };
        return mBanks;
    }

    /// <summary>Read DMX address from driver</summary>
    protected override void ReadDmxAddress(NetworkNode node)
    {
        // Offsets come from DriverPTPAddressingLayout rather than ConstantLookup, but the two-byte
        // read reuses the base ReceiveDmxAddress decoding.
        ReadMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING,
            (Byte)DriverPTPAddressingLayout.DMX_ADDRESS,
            2,
            ReceiveDmxAddress,
            node);
    }

    /// <summary>Read personality from driver</summary>
    protected override void ReadPersonality(NetworkNode node)
    {
        // Personality is a single byte, handed to ReceivePersonality.
        ReadMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING,
            (Byte)DriverPTPAddressingLayout.PERSONALITY,
            1,
            ReceivePersonality,
            node);
    }

    /// <summary>Read group size and group address from driver</summary>
    protected override void ReadGroupings(NetworkNode node)
    {
        // The order matches the base class: size first, because ReceiveGroupAddress depends on
        // _groupSize being set by ReceiveGroupSize.
        ReadMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING,
            (Byte)DriverPTPAddressingLayout.GROUPSIZE,
            1,
            ReceiveGroupSize,
            node);
        // This reply completes the grouping pair and adds the Grouping row.
        ReadMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING,
            (Byte)DriverPTPAddressingLayout.GROUPADDRESS,
            1,
            ReceiveGroupAddress,
            node);
    }

    /// <summary>Write dmx address to driver</summary>
    protected override void WriteDmxAddress(int dmxAddress, NetworkNode node)
    {
        // The byte split matches the base class, so only the bank and offset differ, e.g. 513
        // gives 0x01 low and 0x02 high.
        byte[] data = new byte[2];
        data[(Byte)DriverPTPAddressingLayout.LOW_BYTE] = (byte)(dmxAddress & 0x3FF);
        data[(Byte)DriverPTPAddressingLayout.HIGH_BYTE] = (byte)((dmxAddress >> 8) & 0x3FF);
        // unlock address mb
        UnlockMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING, node);
        // write dmx address
        WriteMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING,
            (byte)DriverPTPAddressingLayout.DMX_ADDRESS, data, node);
        // lock address mb
        LockMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING, node);
    }

    /// <summary>Write personality to driver</summary>
    protected override void WritePersonality(byte personality, NetworkNode node)
    {
        // unlock address mb
        UnlockMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING, node);
        // write personality
        WriteMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING,
            (Byte)DriverPTPAddressingLayout.PERSONALITY,
            new Byte[] { personality }, node);
        // lock address mb
        LockMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING, node);
    }

    /// <summary>Write groupsize and address to driver</summary>
    protected override void WriteGroup(int groupSize, int groupAddress, NetworkNode node)
    {
        // unlock address mb
        UnlockMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING, node);
        // write address
        WriteMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING,
            (Byte)DriverPTPAddressingLayout.GROUPADDRESS,
            new Byte[] { (byte)groupAddress }, node);
        // Size is written after address inside the same unlocked window, so the bank is locked
        // once at the end.
        WriteMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING,
            (Byte)DriverPTPAddressingLayout.GROUPSIZE,
            new Byte[] { (byte)groupSize }, node);
        // lock address mb
        LockMemoryBank((UInt16)UtilityLayerMemoryBanks.UL_MB_DRIVER_PTP_ADDRESSING, node);
    }

    /// <summary>Callback for processing personality memory bank</summary>
    protected void ReceivePersonality(CommLayerInterface.CommunicationMessage message)
    {
        // Only the first data byte is used.
        StorePersonality(message.Data[0]);
    }

    /// <summary>Store personality</summary>
    protected void StorePersonality(byte personality)
    {
        // This appends a new Personality row on every read, as the other Store methods do.
        FeatureData[FeatureSet.DriverAddressing.Personality].Rows.Add(personality);
    }
}
