// Stand-in for the host's FeatureGenerics script base: it queues a feature's device actions, which
// run at once and in order here, and passes memory bank calls to the communication manager.
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.CommandIds;
using NetworkLayout;

namespace FeatureGenerics.CommandIds
{
    public enum ReadWriteStatus
    {
        Command_GetStatus,
        Write
    }
}

namespace FeatureGenerics.Scripts
{
    public abstract class FeatureScript
    {
        private readonly ICommunicationManager _commManager;

        protected FeatureScript(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        /// <summary>The script's result tables, by feature name.</summary>
        public Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        public DataTable GetData(string featureName)
        {
            return FeatureData[featureName];
        }

        public abstract List<ushort> UsedMemoryBanks();

        protected void QueueAction(Action action, string featureName, ReadWriteStatus status, NetworkNode node)
        {
            action();
        }

        protected void ReadMemoryBank(ushort bank, byte offset, byte length, Action<CommunicationMessage> callback, NetworkNode node)
        {
            callback(_commManager.ReadMemoryBank(node, bank, offset, length));
        }

        protected void WriteMemoryBank(ushort bank, byte offset, byte[] data, NetworkNode node)
        {
            _commManager.WriteMemoryBank(node, bank, offset, data);
        }

        protected void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            _commManager.UnlockMemoryBank(node, bank);
        }

        protected void LockMemoryBank(ushort bank, NetworkNode node)
        {
            _commManager.LockMemoryBank(node, bank);
        }
    }
}
