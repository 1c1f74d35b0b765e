using System.Collections.Generic;
using NetworkLayout;
using DeviceLayerInterface;
using CommLayerInterface;
using Utility;
using System;

/// <summary>
/// Driver addressing feature handling DMX address and grouping
/// </summary>
internal class BaseAddressingDriver : DriverAddressingScript
{
    /// <summary>Group size from the last reply, stored with the next group address</summary>
    private int _groupSize;

    /// <summary>Constructors</summary>
    internal BaseAddressingDriver(CommLayer.ICommunicationManager commManager)
        : base(commManager)
    {
    }

    ///<summary>List of memory banks used by the Driver Addressing feature</summary>
    public override List<ushort> UsedMemoryBanks()
    {
        // The feature touches one memory bank only, so that single bank is listed.
        List<ushort> mBanks = new List<ushort>()
        {
            (UInt16)ConstantLookup.cj(11)
        };
        return mBanks;
    }

    /// <summary>Read DMX address from driver</summary>
    protected override void ReadDmxAddress(NetworkNode node)
    {
        // Two bytes are read from the DMX address offset; ReceiveDmxAddress joins them into one
        // value.
        ReadMemoryBank((UInt16)ConstantLookup.cj(11),
            (Byte)ConstantLookup.cj(12),
            2,
            ReceiveDmxAddress,
            node);
    }

    /// <summary>Read group size and group address from driver</summary>
    protected override void ReadGroupings(NetworkNode node)
    {
        // Group size must be read before group address, because ReceiveGroupAddress stores the
        // _groupSize value left by this earlier callback.
        ReadMemoryBank((UInt16)ConstantLookup.cj(11),
            (Byte)ConstantLookup.cj(9),
            1,
            ReceiveGroupSize,
            node);
        // If this read completes before the group size read, the stored row pairs this address
        // with a stale or default group size.
        ReadMemoryBank((UInt16)ConstantLookup.cj(11),
            (Byte)ConstantLookup.cj(7),
            1,
            ReceiveGroupAddress,
            node);
    }

    /// <summary>Write dmx address to driver</summary>
    protected override void WriteDmxAddress(int dmxAddress, NetworkNode node)
    {
        // The address is split into two bytes whose slots in the buffer are set by the LOW_BYTE
        // and HIGH_BYTE indexes, e.g. 300 gives 0x2C low and 0x01 high.
        byte[] data = new byte[2];
        data[(Byte)DriverPTPAddressingLayout.LOW_BYTE] = (byte)(dmxAddress & 0x3FF);
        data[(Byte)DriverPTPAddressingLayout.HIGH_BYTE] = (byte)((dmxAddress >> 8) & 0x3FF);
        // unlock address mb
        UnlockMemoryBank((UInt16)ConstantLookup.cj(11), node);
        // write dmx address
        WriteMemoryBank((UInt16)ConstantLookup.cj(11),
            (byte)ConstantLookup.cj(12), data, node);
        // lock address mb
        LockMemoryBank((UInt16)ConstantLookup.cj(11), node);
    }

    /// <summary>Write groupsize and address to driver</summary>
    protected override void WriteGroup(int groupSize, int groupAddress, NetworkNode node)
    {
        // unlock address mb
        UnlockMemoryBank((UInt16)ConstantLookup.cj(11), node);
        // write address
        WriteMemoryBank((UInt16)ConstantLookup.cj(11),
            (Byte)ConstantLookup.cj(7),
            new Byte[] { (byte)groupAddress }, node);
        // Both group bytes are written while the bank stays unlocked, so one unlock and lock pair
        // covers both writes.
        WriteMemoryBank((UInt16)ConstantLookup.cj(11),
            (Byte)ConstantLookup.cj(9),
            new Byte[] { (byte)groupSize }, node);
        // lock address mb
        LockMemoryBank((UInt16)ConstantLookup.cj(11), node);
    }

    /// <summary>Callback for processing DMX address memory bank</summary>
    protected void ReceiveDmxAddress(CommLayerInterface.CommunicationMessage message)
    {
        // The first byte received is taken as the high byte, e.g. Data {0x01, 0x2C} gives 300.
        StoreDmxAddress(message.Data[0] << 8 | message.Data[1]);
    }

    /// <summary>Callback for processing group size memory bank</summary>
    protected void ReceiveGroupSize(CommLayerInterface.CommunicationMessage message)
    {
        // The size is only held here and is stored when the group address arrives.
        _groupSize = message.Data[0];
    }

    /// <summary>Callback for processing group address memory bank</summary>
    protected void ReceiveGroupAddress(CommLayerInterface.CommunicationMessage message)
    {
        // One Grouping row is added per group address reply, using the size held from the earlier
        // reply.
        StoreGroupSettings(_groupSize, message.Data[0]);
    }

    /// <summary>Store group size and group address</summary>
    protected void StoreGroupSettings(int groupSize, int groupAddress)
    {
        // Each call appends a row rather than replacing one, so repeated reads leave several rows.
        FeatureData[FeatureSet.DriverAddressing.Grouping].Rows.Add(groupSize, groupAddress);
    }

    /// <summary>Store DMX address</summary>
    protected void StoreDmxAddress(int dmxAddress)
    {
        FeatureData[FeatureSet.DriverAddressing.DmxAddress].Rows.Add(dmxAddress);
    }
}
