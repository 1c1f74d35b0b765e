/*
 * Abstract base for driver-addressing scripts that keeps three result tables in FeatureData and
 * turns each request into a queued device action. The constructor adds the DMX address,
 * personality and grouping tables with typed columns. Each Request or Set method clears its table,
 * then passes QueueAction a lambda that calls a Read or Write hook, with the table key, a status
 * (Command_GetStatus for reads, Write for writes) and the node. Subclasses supply the device reads
 * and writes. The personality hooks do nothing by default, so a subclass can skip them.
 */
using CommLayer;
using CommLayerInterface;
using FeatureDriverAddressing;
using FeatureGenerics.CommandIds;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System.Data;
using Utility;
using Utility.Types;

abstract class DriverAddressingScript : FeatureScript
{
    protected DriverAddressingScript(ICommunicationManager commManager) : base(commManager)
    {
        // Each table is named by the same key it is later stored under in FeatureData.
        DataTable dmx = new DataTable(FeatureSet.DriverAddressing.DmxAddress);
        DataTable per = new DataTable(FeatureSet.DriverAddressing.Personality);
        DataTable grp = new DataTable(FeatureSet.DriverAddressing.Grouping);

        dmx.Columns.Add(FeatureSet.DriverAddressing.DmxAddress, typeof(int));
        // The column is byte to match the byte argument of SetPersonality and WritePersonality.
        per.Columns.Add(FeatureSet.DriverAddressing.Personality, typeof(byte));
        grp.Columns.Add(FeatureSet.DriverAddressing.GroupSize, typeof(int));
        grp.Columns.Add(FeatureSet.DriverAddressing.GroupAddress, typeof(int));

        // Every Request and Set method looks up FeatureData by these keys, so all three must be
        // added here before any of them is called.
        FeatureData.Add(FeatureSet.DriverAddressing.DmxAddress, dmx);
        FeatureData.Add(FeatureSet.DriverAddressing.Personality, per);
        FeatureData.Add(FeatureSet.DriverAddressing.Grouping, grp);
    }

    /// <summary>
    /// Queues a read of the product's dmx address
    /// </summary>
    /// <param name="node">The node that is being looked at</param>
    internal void RequestDmxAddress(NetworkNode node)
    {
        // Clearing first means rows from an earlier read or write are gone while the new action is
        // still waiting in the queue.
        FeatureData[FeatureSet.DriverAddressing.DmxAddress].Clear();
        // The lambda captures node, so ReadDmxAddress runs only when the queued action is invoked,
        // not during this call.
        QueueAction(() => ReadDmxAddress(node), FeatureSet.DriverAddressing.DmxAddress, ReadWriteStatus.Command_GetStatus, node);
    }

    protected abstract void ReadDmxAddress(NetworkNode node);

    internal void RequestPersonality(NetworkNode node)
    {
        FeatureData[FeatureSet.DriverAddressing.Personality].Clear();
        QueueAction(() => ReadPersonality(node), FeatureSet.DriverAddressing.Personality, ReadWriteStatus.Command_GetStatus, node);
    }

    /// <summary>
    /// If a subclass does not override this, RequestPersonality just clears the table and queues a
    /// call that does nothing.
    /// </summary>
    protected virtual void ReadPersonality(NetworkNode node)
    {

    }
    
    internal void RequestGroupings(NetworkNode node)
    {
        FeatureData[FeatureSet.DriverAddressing.Grouping].Clear();
        QueueAction(() => ReadGroupings(node), FeatureSet.DriverAddressing.Grouping, ReadWriteStatus.Command_GetStatus, node);
    }
    
    protected abstract void ReadGroupings(NetworkNode node);
    
    /// <summary>
    /// Set the product's dmx address
    /// </summary>
    /// <param name="dmxAddress">The dmx address to set the product to</param>
    /// <param name="node">Node corresponding to selected device</param>
    internal void SetDmxAddress(int dmxAddress, NetworkNode node)
    {
        // The inclusive range cj(2)..cj(3) is checked before anything is cleared or queued, so a
        // bad value throws ArgumentException and leaves the old table contents in place.
        if (dmxAddress < ConstantLookup.cj(2) || dmxAddress > ConstantLookup.cj(3))
        {
            throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                StringLookup.cg(23828), StringLookup.cg(23840)));
        }
        FeatureData[FeatureSet.DriverAddressing.DmxAddress].Clear();
        QueueAction(() => WriteDmxAddress(dmxAddress, node), FeatureSet.DriverAddressing.DmxAddress, ReadWriteStatus.Write, node);
    }

    protected abstract void WriteDmxAddress(int dmxAddress, NetworkNode node);

    /// <summary>
    /// Set the product's personality
    /// </summary>
    /// <param name="personality">The personality value.</param>
    /// <param name="node">Node corresponding to selected device</param>
    internal void SetPersonality(byte personality, NetworkNode node)
    {
        // There is no range check here, so any byte value is queued for writing.
        FeatureData[FeatureSet.DriverAddressing.Personality].Clear();
        QueueAction(() => WritePersonality(personality, node), FeatureSet.DriverAddressing.Personality, ReadWriteStatus.Write, node);
    }

    protected virtual void WritePersonality(byte personality, NetworkNode node)
    {

    }

    /// <summary>
    /// Sets the group parameters by a given group size and group address
    /// </summary>
    /// <param name="groupSize">The size of the group.</param>
    /// <param name="groupAddress">The address for this device in the group.</param>
    /// <param name="node">Node corresponding to selected device</param>
    internal void SetGroup(int groupSize, int groupAddress, NetworkNode node)
    {
        // Group size and group address share the same inclusive bounds, cj(2)..cj(5).
        if (groupSize < ConstantLookup.cj(2) || groupSize > ConstantLookup.cj(5))
        {
            throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                StringLookup.cg(23864), StringLookup.cg(23859)));
        }
        if (groupAddress < ConstantLookup.cj(2) || groupAddress > ConstantLookup.cj(5))
        {
            throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                StringLookup.cg(23881), StringLookup.cg(23859)));
        }
        // The address must not exceed the size: a size of 4 with an address of 5 is rejected, but
        // an address equal to the size passes.
        if (groupAddress > groupSize)
        {
            throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                StringLookup.cg(23879), groupAddress + StringLookup.cg(23932) + groupSize));
        }
        // The table is cleared only after all three checks have passed.
        FeatureData[FeatureSet.DriverAddressing.Grouping].Clear();
        QueueAction(() => WriteGroup(groupSize, groupAddress, node), FeatureSet.DriverAddressing.Grouping, ReadWriteStatus.Write, node);
    }
    
    protected abstract void WriteGroup(int groupSize, int groupAddress, NetworkNode node);      
}
