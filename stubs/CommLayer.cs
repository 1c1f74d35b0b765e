// Stand-in for the host's CommLayer and CommLayerInterface libraries, and for a driver on the
// network: MemoryBankDriver keeps each node's memory banks in memory.
using System;
using System.Collections.Generic;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayerInterface
{
    public class CommunicationMessage
    {
        public byte[] Data { get; set; }
    }
}

namespace CommLayer
{
    public interface ICommunicationManager
    {
        CommunicationMessage ReadMemoryBank(NetworkNode node, ushort bank, byte offset, byte length);
        void WriteMemoryBank(NetworkNode node, ushort bank, byte offset, byte[] data);
        void UnlockMemoryBank(NetworkNode node, ushort bank);
        void LockMemoryBank(NetworkNode node, ushort bank);
    }

    /// <summary>A driver whose memory banks start zeroed and locked; a write to a locked bank is refused.</summary>
    public class MemoryBankDriver : ICommunicationManager
    {
        private readonly Dictionary<(NetworkNode, ushort), byte[]> _banks = new Dictionary<(NetworkNode, ushort), byte[]>();
        private readonly HashSet<(NetworkNode, ushort)> _unlocked = new HashSet<(NetworkNode, ushort)>();

        public CommunicationMessage ReadMemoryBank(NetworkNode node, ushort bank, byte offset, byte length)
        {
            byte[] data = new byte[length];
            Array.Copy(Bank(node, bank), offset, data, 0, length);
            return new CommunicationMessage { Data = data };
        }

        public void WriteMemoryBank(NetworkNode node, ushort bank, byte offset, byte[] data)
        {
            if (!_unlocked.Contains((node, bank)))
            {
                throw new InvalidOperationException("Memory bank " + bank + " is locked");
            }
            data.CopyTo(Bank(node, bank), offset);
        }

        public void UnlockMemoryBank(NetworkNode node, ushort bank)
        {
            _unlocked.Add((node, bank));
        }

        public void LockMemoryBank(NetworkNode node, ushort bank)
        {
            _unlocked.Remove((node, bank));
        }

        private byte[] Bank(NetworkNode node, ushort bank)
        {
            if (!_banks.TryGetValue((node, bank), out byte[] memory))
            {
                memory = new byte[byte.MaxValue * 2];
                _banks.Add((node, bank), memory);
            }
            return memory;
        }
    }
}
