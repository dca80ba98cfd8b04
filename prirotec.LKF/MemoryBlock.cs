/*
 * Plain structs holding a key with a size, and per-key counters.
 */
namespace prirotec.LKF
{	
	public struct MemoryBlock
	{
		public string key;
		public int size;
	}

	public struct MemoryKeyCounter
	{
		public int Count;
		public int AllocCount;
		public int Size;
	}
}
