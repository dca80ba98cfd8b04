/*
 * Checks the MemoryTracker, which records the engine's native allocations and frees per key once
 * Assign is called and stops recording after Deassign. The tests compare block and byte counts,
 * per-key alloc counts and frees of blocks allocated before tracking began. They also count debug
 * trace lines per traced stay. The tracking is process-wide, which is why Data.cs runs these tests
 * one at a time.
 */
using System.Linq;
using prirotec.c;
using prirotec.LKF;
using Xunit;

namespace prirotec.Tests
{
    public class MemoryTests
    {
        [Fact]
        public void TheTrackerCountsTheEnginesAllocationsAndFreesByKey()
        {
            using (var tracker = new MemoryTracker())
            {
                tracker.Assign();
                var context = Data.Load();
                Assert.Equal(4, tracker.Blocks.Values.Count(b => b.key == "LKF_AUFENTHALT"));
                // One 4096-byte block plus four 512-byte LKF_AUFENTHALT blocks give 5 blocks and
                // 4096 + 2048 bytes.
                Assert.Equal(new[] { 5L, 4096 + 4 * 512 }, new[] { tracker.BlockCount, tracker.ByteCount });
                context.Dispose();
                Assert.Equal(0, tracker.BlockCount);
                // After the frees, Count drops to 0, while AllocCount keeps the 4 allocations
                // made.
                Assert.Equal(new[] { 0, 4 }, new[] { tracker.Keys["LKF_AUFENTHALT"].Count, tracker.Keys["LKF_AUFENTHALT"].AllocCount });
                Assert.Contains("LKF_CONTEXT: 0x, 0 byte (alloc-count: 2)", tracker.TraceMemoryBlocksPerKey());
                // This is null because every freed block was allocated while tracking.
                Assert.Null(tracker.TraceFreedBlocksPerKey());

                tracker.Deassign();
                // After Deassign, the metadata allocation is not recorded.
                new LKFMetaData(2024);
                Assert.False(tracker.Keys.ContainsKey("LKF_METADATA"));
                tracker.Reset();
                Assert.Empty(tracker.Keys);
            }
        }

        [Fact]
        public void UnmatchedFreesAddUpPerKey()
        {
            var first = new ContextWithData();
            var second = new ContextWithData();
            using (var tracker = new MemoryTracker())
            {
                tracker.Assign();
                // Both contexts were allocated before Assign, so their frees have no matching
                // allocation. Count falls to -2 and Size adds up to 2 × 4096, all under the one
                // key that FreedBlockCount reports.
                first.Dispose();
                second.Dispose();
                var freed = tracker.FreedBlocksWithoutAlloc["LKF_CONTEXT"];
                Assert.Equal(new[] { -2, 8192 }, new[] { freed.Count, freed.Size });
                Assert.Equal(1, tracker.FreedBlockCount);
            }
        }

        [Fact]
        public void NativeObjectsAreFreedOnce()
        {
            var tracker = new MemoryTracker();
            tracker.Assign();
            var context = Data.Load();
            // The stay's native object is freed directly, then a new one is wrapped and disposed
            // twice. The zero counts at the end show each block freed exactly once.
            context.GetAufenthalt(0).C.Dispose();
            var aufenthalt = new LKFAufenthalt(context.C);
            aufenthalt.Dispose();
            aufenthalt.Dispose();
            context.C.Debug_Free();
            context.Dispose();
            Assert.Equal(0, tracker.BlockCount);
            Assert.Equal(0, tracker.FreedBlockCount);
            // The 5 allocations are the four loaded stays plus the one made by hand.
            Assert.Equal(5, tracker.Keys["LKF_AUFENTHALT"].AllocCount);

            // After the tracker is disposed, creating another context still brings the LKF_CONTEXT
            // alloc count to 2.
            tracker.Dispose();
            new ContextWithData();
            Assert.Equal(2, tracker.Keys["LKF_CONTEXT"].AllocCount);
        }

        [Fact]
        public void TraceLinesAreCountedForTheTracedStays()
        {
            using (var context = Data.Load())
            {
                context.PlausCheck();
                Assert.Equal(0u, context.C.TraceLineCount);
                context.C.EnableDebugTrace();
                context.C.SetTraceAufenthalt("1001");
                context.PlausCheck();
                context.Scoring();
                // The counts fit one trace line per traced stay and call. 1001 alone in PlausCheck
                // and Scoring gives 2, and with null all four stays add 4, for 6.
                Assert.Equal(2u, context.C.TraceLineCount);
                context.C.SetTraceAufenthalt(null);
                context.PlausCheck();
                Assert.Equal(6u, context.C.TraceLineCount);
            }
        }
    }
}
