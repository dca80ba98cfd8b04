/*
 * MemoryTracker receives allocation and free events from an LKFMemoryDelegate through
 * memory_callback. It keeps live blocks by pointer, per-key totals, and frees whose pointer it
 * never saw. Events arrive only between Assign and Deassign, and Dispose deassigns if the tracker
 * is still assigned. Reset clears the statistics but leaves the assignment as it is, and the Trace
 * and Print methods format the per-key counters as text or write them to the console.
 */
using System;
using System.Collections.Generic;
using prirotec.c;

namespace prirotec.LKF
{
    public class MemoryTracker : IDisposable
    {
        /// <summary>
        /// Live blocks keyed by pointer; an entry is removed when its free arrives.
        /// </summary>
        public Dictionary<long, MemoryBlock> Blocks { get; internal set; } = new Dictionary<long, MemoryBlock>();

        public Dictionary<string, MemoryKeyCounter> Keys { get; internal set; } = new Dictionary<string, MemoryKeyCounter>();
        /// <summary>
        /// Counts, per key, the frees whose pointer was not in Blocks. Count goes negative, one
        /// step for each such free.
        /// </summary>
        public Dictionary<string, MemoryKeyCounter> FreedBlocksWithoutAlloc { get; internal set; } = new Dictionary<string, MemoryKeyCounter>();



        public long BlockCount { get; internal set; }
        public long ByteCount { get; internal set; }

        public int FreedBlockCount { get { return FreedBlocksWithoutAlloc?.Count ?? 0; } }

        private LKFMemoryDelegate memoryDelegate;

        /// <summary>
        /// When false, a free on a key whose Count is 1 or less removes the key from Keys instead
        /// of decrementing it.
        /// </summary>
        public bool KeepKeys = true;

        private bool wasAssigned;

        public MemoryTracker(bool keepKeys = true, int delegateFlags = 1)
        {
            memoryDelegate = new LKFMemoryDelegate(memory_callback, delegateFlags);

            KeepKeys = keepKeys;
        }

        public void Assign()
        {
            wasAssigned = true;
            memoryDelegate.Assign();
        }

        public void Deassign()
        {
            wasAssigned = false;
            memoryDelegate.Deassign();
        }

        public void Dispose()
        {
            if (wasAssigned)
                memoryDelegate.Deassign();
        }

        public void Reset()
        {
            Blocks = new Dictionary<long, MemoryBlock>();
            Keys = new Dictionary<string, MemoryKeyCounter>();
            FreedBlocksWithoutAlloc = new Dictionary<string, MemoryKeyCounter>();
            BlockCount = 0;
            ByteCount = 0;
        }

        private void memory_callback(string op, string key, long ptr, int num, int elem)
        {
            // Any op that starts with free counts as a release; every other op is treated as an
            // allocation of num * elem bytes.
            if (op.StartsWith("free"))
            {
                int byte_size;
                string search_key;

                MemoryBlock info;
                if (Blocks.TryGetValue(ptr, out info))
                {
                    Blocks.Remove(ptr);

                    // A known block is released using the size and key recorded when it was
                    // allocated, not the values passed now.
                    ByteCount -= info.size;
                    byte_size = -info.size;
                    search_key = info.key;

                    BlockCount--;
                }
                else
                {
                    search_key = key;

                    // The size falls back to elem when num is 0 or negative. For example, num 0
                    // and elem 16 give 16, and num 4 and elem 8 give 32.
                    byte_size = (num > 0 ? num * elem : elem);
                    MemoryKeyCounter counter;
                    if (FreedBlocksWithoutAlloc.TryGetValue(key, out counter))
                    {
                        counter.Count--;
                        counter.Size += byte_size;
                        FreedBlocksWithoutAlloc[key] = counter;
                    }
                    else
                    {
                        FreedBlocksWithoutAlloc[key] = new MemoryKeyCounter { Count = -1, Size = byte_size };
                    }

                    // Negated so that the Keys update below subtracts it, as in the known-block
                    // branch.
                    byte_size = -byte_size;
                }

                if (Keys.TryGetValue(search_key, out MemoryKeyCounter key_info))
                {
                    // For an unknown pointer, the free is still charged against Keys if the key
                    // exists there.
                    if (key_info.Count > 1 || KeepKeys)
                    {
                        key_info.Count--;
                        key_info.Size += byte_size;
                        // Written back so that the stored entry holds the changed counts.
                        Keys[search_key] = key_info;
                    }
                    else
                        Keys.Remove(search_key);

                }

            }
            else
            {
                ByteCount += num * elem;
                BlockCount++;

                // A second allocation at the same pointer overwrites the stored block, while
                // BlockCount and ByteCount still grow.
                Blocks[ptr] = new MemoryBlock { key = key, size = num * elem };

                MemoryKeyCounter key_info;
                if (Keys.TryGetValue(key, out key_info))
                {
                    key_info.Count++;
                    key_info.AllocCount++;
                    key_info.Size += num * elem;
                    Keys[key] = key_info;

                }
                else
                {
                    Keys[key] = new MemoryKeyCounter { Count = 1, AllocCount = 1, Size = num * elem };
                }
            }
        }

        public IEnumerable<string> TraceMemoryBlocksPerKey()
        {
            var list = new List<string>();
            foreach (var kv in Keys)
            {
                list.Add($"{kv.Key}: {kv.Value.Count}x, {kv.Value.Size} byte (alloc-count: {kv.Value.AllocCount})");
            }

            return list;
        }

        public IEnumerable<string> TraceFreedBlocksPerKey()
        {
            // Returns null, not an empty list, when no unmatched frees were seen;
            // PrintFreedBlocksPerKey checks for this.
            if (FreedBlocksWithoutAlloc.Count == 0)
                return null;

            var list = new List<string>();
            foreach (var kv in FreedBlocksWithoutAlloc)
            {
                list.Add($"{kv.Key}: {kv.Value.Count}x, {kv.Value.Size} byte (alloc-count: {kv.Value.AllocCount})");
            }

            return list;
        }

        public void PrintMemoryBlocksPerKey()
        {
            foreach (var l in TraceMemoryBlocksPerKey())
                Console.WriteLine(l);
        }

        public void PrintFreedBlocksPerKey()
        {
            var freed = TraceFreedBlocksPerKey();
            if (freed != null)
            {
                Console.WriteLine("**** FREED BLOCKS THAT WERE NOT ALLOCATED:");
                foreach (var l in freed)
                    Console.WriteLine(l);
            }
        }

    }
}
