/*
 * Caches records from an IPageDataProvider in fixed-size blocks with least-recently-used eviction.
 * GetData splits a record index into block number and offset and fetches the whole block on a
 * miss. Blocks sit in a linked list from most to least recently used, with a dictionary from block
 * number to node. AddBlock and RemoveBlock keep that dictionary and the record Count in step with
 * the list.
 */
using System;
using System.Collections.Generic;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Data
{
	/// <summary>
	/// 一个简单的对象缓存实现类
	/// </summary>
	/// <typeparam name="T">缓存对象的类型</typeparam>
	public class ObjectDataCache<T> : IDataCache<T>
	{
		readonly LinkedList<Tuple<int, T[]>> fCollection;
		readonly Dictionary<int, LinkedListNode<Tuple<int, T[]>>> fIndexDict;
		readonly IPageDataProvider<T> fProvider;

		/// <summary>
		/// 缓存未命中的次数
		/// </summary>
		int fCacheMisses;
		/// <summary>
		/// 缓存的访问次数
		/// </summary>
		int fCacheRequest;

		public ObjectDataCache(int maxBlockCount, int blockSize, IPageDataProvider<T> provider)
		{
			BlockSize = blockSize;
			MaxBlockCount = maxBlockCount;
			fProvider = provider;
			fCollection = new LinkedList<Tuple<int, T[]>>();
			fIndexDict = new Dictionary<int, LinkedListNode<Tuple<int, T[]>>>();
		}
		/// <summary>
		/// 每块缓存的大小
		/// </summary>
		public int BlockSize { get; private set; }

		/// <summary>
		/// 缓存块的最大数量
		/// </summary>
		public int MaxBlockCount { get; set; }

		/// <summary>
		/// 缓存记录的数量
		/// </summary>
		public int Count { get; private set; }

		public bool Contains(int dataIndex)
		{
			var parseResult = Translate(dataIndex);
			// Only checks presence, without fetching or changing recency or counters; an offset
			// past the end of a short block counts as absent.
			return fIndexDict.ContainsKey(parseResult.Item1) && parseResult.Item2 < fIndexDict[parseResult.Item1].Value.Item2.Length;
		}

		/// <summary>
		/// 获取缓存制定位置的数据
		/// </summary>
		/// <param name="dataIndex"></param>
		public T GetData(int dataIndex)
		{
			fCacheRequest++;
			var parseResult = Translate(dataIndex);
			LinkedListNode<Tuple<int, T[]>> currentNode = null;
			if (!fIndexDict.ContainsKey(parseResult.Item1))
			{
				fCacheMisses++;
				// The block number, not a record offset, is passed together with BlockSize.
				var data = fProvider.FetchData(parseResult.Item1, BlockSize);
				if (data == null) throw new ToolkitException("加载过程返回空数据", this);
				// At capacity the tail block is evicted and its node reused. RemoveBlock must run
				// before Value is replaced because it reads the old block number, and the node is
				// detached because AddFirst rejects a node still in a list.
				if (fCollection.Count >= MaxBlockCount)
				{
					currentNode = fCollection.Last;
					RemoveBlock(currentNode);
					fCollection.RemoveLast();
					currentNode.Value = Tuple.Create(parseResult.Item1, data);
				}
				else
					currentNode = new LinkedListNode<Tuple<int, T[]>>(Tuple.Create(parseResult.Item1, data));
				fCollection.AddFirst(currentNode);
				AddBlock(currentNode);
			}
			else
			{
				currentNode = fIndexDict[parseResult.Item1];
				// A hit moves the block to the front so it is evicted last.
				if (currentNode != fCollection.First)
				{
					fCollection.Remove(currentNode);
					fCollection.AddFirst(currentNode);
				}
			}
			if (currentNode == null)
				throw new ToolkitException("CacheManager.Get方法逻辑有误！", this);
			var block = currentNode.Value.Item2;
			// A block shorter than BlockSize gives default(T) for offsets past its end.
			if (parseResult.Item2 >= block.Length)
				return default(T);
			return block[parseResult.Item2];
		}

		/// <summary>
		/// 清空缓存
		/// </summary>
		public void Clear()
		{
			Count = 0;
			fIndexDict.Clear();
			fCollection.Clear();
		}

		/// <summary>
		/// 在Cache里面添加一项数据。
		/// </summary>
		/// <param name="node">要缓存的项</param>
		private void AddBlock(LinkedListNode<Tuple<int, T[]>> node)
		{
			var data = node.Value;
			var blockIndex = data.Item1;
			var blockLength = data.Item2.Length;
			fIndexDict.Add(blockIndex, node);
			Count += blockLength;
		}
		/// <summary>
		/// 从Cache里面清除一项数据。
		/// </summary>
		/// <param name="node">要清除的项</param>
		private void RemoveBlock(LinkedListNode<Tuple<int, T[]>> node)
		{
			var data = node.Value;
			var blockIndex = data.Item1;
			var blockLength = data.Item2.Length;
			fIndexDict.Remove(blockIndex);
			Count -= blockLength;
		}
		private Tuple<int, int> Translate(int index)
		{
			// With BlockSize 50, index 123 gives offset 23 in block 2.
			var offset = index % BlockSize;
			var blockIndex = (index - offset) / BlockSize;
			return Tuple.Create(blockIndex, offset);
		}
	}
}
