/*
 * Maps positions in an editable record view to positions in the underlying record set, allowing
 * for records added in the view and records removed from it. Removed stored records are kept as
 * IndexItem runs in a sorted list keyed by their first data index, with a cumulative offset in
 * each run. Added records get negative numbers in a separate list and, in AtBeginning mode, take
 * the first view positions. Remove updates both structures, and the two Map methods translate
 * through an inner index that leaves out added records.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
	/// <summary>
	/// 索引位置枚举器（最新版）
	/// </summary>
	internal class IndexItem : IComparable<IndexItem>
	{
		private int fStartDataIndex;
		private int fCount;
		private int fInnerIndex;
		public IndexItem(int innerIndex, int startDataIndex)
		{
			this.InnerIndex = innerIndex;
			this.StartDataIndex = startDataIndex;
			this.Count = 1;
		}
		/// <summary>
		/// 索引偏移量
		/// </summary>
		public int InnerIndex
		{
			get { return fInnerIndex; }
			private set { fInnerIndex = value; }
		}
		/// <summary>
		/// 起始记录
		/// </summary>
		public int StartDataIndex
		{
			get { return fStartDataIndex; }
			private set { fStartDataIndex = value; }
		}
		/// <summary>
		/// 记录个数
		/// </summary>
		public int Count
		{
			get { return fCount; }
			set { fCount = value; }
		}
		/// <summary>
		/// 最后一条记录的索引
		/// </summary>
		public int DataIndex
		{
			// The data index of the first surviving record after this run, so a run starting at 3
			// with Count 2 gives 5.
			get { return StartDataIndex + Count; }
		}
		/// <summary>
		/// 索引偏移量
		/// </summary>
		public int Delta
		{
			// Offset added to any inner index from InnerIndex up to the next run. It includes
			// every earlier run because later runs are decremented on each removal. InnerIndex 3
			// with DataIndex 5 gives 2, so inner 7 maps to data 9.
			get { return DataIndex - InnerIndex; }
		}
		/// <summary>
		/// 如果下一个俺紧邻本的一个相连则开始索引为下一个开始索引
		/// </summary>
		/// <param name="nextItem"></param>
		/// <returns>True:如果nextItem与本ITEM接壤，False:不接壤</returns>
		public bool IsCloseToNext(IndexItem nextItem)
		{
			// Merges when nextItem starts at or before this run's end, adding its Count here as a
			// side effect; the caller must then drop nextItem. A run at 3 with Count 2 and one at
			// 5 become Count 3.
			if (nextItem == null) return false;
			if (StartDataIndex + Count < nextItem.StartDataIndex) return false;
			Count += nextItem.Count;
			return true;
		}
		/// <summary>
		/// 减少InnerIndex
		/// </summary>
		public void Decrement()
		{
			InnerIndex -= 1;
		}
		public override string ToString()
		{
			return string.Format(ObjectUtil.SysCulture, "{{InnerIndex:{0}, DataIndex:{1}, StartDataIndex:{2}, Count:{3}, Delta:{4}}}", InnerIndex, DataIndex, StartDataIndex, Count, Delta);
		}
		public int CompareTo(IndexItem other)
		{
			if (other == null) return 1;
			// Orders by InnerIndex, which is the key InnerToData binary-searches on.
			return this.InnerIndex.CompareTo(other.InnerIndex);
		}
	}
	/// <summary>
	/// 添加时索引到原始记录的映射
	/// </summary>
	public class IndexMap
	{
		private readonly SortedList<int, IndexItem> fDataList;
		private readonly List<int> fNewItemList;
		private readonly NewItemPlaceholderPosition fMode;
		private int fRemovedItemCount;
		/// <summary>
		/// Last number given by Add, going -1, -2 and so on; it is not reused when an added record
		/// is removed, only reset by Clear.
		/// </summary>
		private int fCurrentNewItemIndex;
		public IndexMap()
			: this(NewItemPlaceholderPosition.AtBeginning)
		{
		}
		private IndexMap(NewItemPlaceholderPosition mode)
		{
			fDataList = new SortedList<int, IndexItem>();
			fMode = mode;
			fNewItemList = new List<int>();
		}
		/// <summary>
		/// 包含新写入的记录条数
		/// </summary>
		public int NewItemCount
		{
			get { return fNewItemList.Count; }
		}
		/// <summary>
		/// 本项目只有删除时才递增序号
		/// </summary>
		public int RemovedItemCount
		{
			get { return fRemovedItemCount; }
			private set { fRemovedItemCount = value; }
		}
		/// <summary>
		/// 写入时的记录序号，在AtBeginning条件下新编辑一条记录该索引值递减
		/// </summary>
		public int CurrentNewItemIndex
		{
			get { return fCurrentNewItemIndex; }
			private set { fCurrentNewItemIndex = value; }
		}
		/// <summary>
		/// 记录写入的操作
		/// </summary>
		public int Add()
		{
			// After two calls fNewItemList is [-2, -1], so the newest added record is first in the
			// view.
			CurrentNewItemIndex -= 1;
			fNewItemList.Insert(0, CurrentNewItemIndex);
			return CurrentNewItemIndex;
		}
		public int Remove(int virtualIndex)
		{
			VALDETEC.Toolkit.Sys.TkDebug.AssertArgument(virtualIndex >= 0, "virtualIndex", "不得小于0", this);
			var innerIndex = VirtualToInner(virtualIndex);
			var dataIndex = InnerToData(innerIndex);
			// A negative number is an added record: it is only dropped from the new-item list, and
			// RemovedItemCount stays the same.
			if (dataIndex < 0)
			{
				fNewItemList.RemoveAll(tempItem => tempItem == dataIndex);
			}
			else
			{
				// The removed record starts as a one-record run. It merges with the next run
				// first, then the previous, so the previous run can absorb both.
				var currentItem = new IndexItem(innerIndex, dataIndex);
				VALDETEC.Toolkit.Sys.TkDebug.Assert(!fDataList.ContainsKey(dataIndex), "IndexMap存在逻辑问题", this);
				fDataList.Add(dataIndex, currentItem);
				var i = fDataList.IndexOfKey(dataIndex);
				IndexItem nextItem = null;
				IndexItem prevItem = null;
				if (i < fDataList.Count - 1) nextItem = fDataList[fDataList.Keys[i + 1]];
				if (i > 0) prevItem = fDataList[fDataList.Keys[i - 1]];
				if (nextItem != null && currentItem.IsCloseToNext(nextItem)) fDataList.RemoveAt(i + 1);
				// When the previous run absorbs this one, the current entry goes and i steps back
				// to the merged run, so the loop starts after it.
				if (prevItem != null && prevItem.IsCloseToNext(currentItem)) fDataList.RemoveAt(i--);
				RemovedItemCount += 1;
				// Every later run now has one fewer visible record before it.
				for (var j = i + 1; j < fDataList.Count; j++)
				{
					fDataList[fDataList.Keys[j]].Decrement();
				}
			}
			return dataIndex;
		}
		public int Map2VirtualIndex(int dataIndex)
		{
			// Numbers below the lowest added-record number pass through unchanged.
			if (dataIndex < CurrentNewItemIndex) return dataIndex;
			var innerIndex = DataToInner(dataIndex);
			return InnerToVirtual(innerIndex);
		}
		public int Map2DataIndex(int virtualIndex)
		{
			VALDETEC.Toolkit.Sys.TkDebug.AssertArgument(virtualIndex >= 0, "virtualIndex", "不得小于0", this);
			var innerIndex = VirtualToInner(virtualIndex);
			return InnerToData(innerIndex);
		}
		public string Dump()
		{
			var builder = new StringBuilder();
			builder.AppendFormat("新增记录数:{0}", NewItemCount).AppendLine();
			builder.AppendFormat("新增模式:{0}", fMode).AppendLine();
			foreach (var item in fDataList.Values)
				builder.AppendLine(item.ToString());
			return builder.ToString();
		}
		private static int BinarySearch<T>(IList<T> list, T value)
		{
			return BinarySearch(list, value, Comparer<T>.Default);
		}
		private static int BinarySearch<T>(IList<T> list, T value, IComparer<T> comparer)
		{
			int lower = 0;
			int count = list.Count;
			int lo = lower, hi = lower + count - 1;
			while (lo <= hi)
			{
				int i = lo + ((hi - lo) >> 1);
				int order = comparer.Compare(list[i], value);
				if (order == 0) return i;
				if (order < 0)
					lo = i + 1;
				else
					hi = i - 1;
			}
			// On a miss returns the complement of the insertion point; callers turn that into the
			// preceding element with ~i - 1, or -1 if none.
			return ~lo;
		}
		/// <summary>
		/// 记录视图索引转换成物理索引
		/// </summary>
		/// <param name="virtualIndex">索引化合后的的记录序号索引</param>
		private int VirtualToInner(int virtualIndex)
		{
			if (fMode == NewItemPlaceholderPosition.AtBeginning)
				return virtualIndex - NewItemCount;
			else
				return virtualIndex;
		}
		private int InnerToVirtual(int innerIndex)
		{
			if (innerIndex < 0)
				return fNewItemList.IndexOf(innerIndex);
			else
				return innerIndex + NewItemCount;
		}
		private int InnerToData(int innerIndex)
		{
			if (innerIndex < 0)
				return fNewItemList[innerIndex + NewItemCount];
			else
			{
				var dataIndex = innerIndex;
				// Adds the Delta of the last run whose InnerIndex is not above this one; with
				// none, the inner index is the data index. This relies on runs being ordered by
				// InnerIndex as well as by key.
				var i = BinarySearch(fDataList.Values, new IndexItem(dataIndex, dataIndex));
				if (i < 0)
					i = ~i - 1;
				if (i >= 0)
					dataIndex += fDataList[fDataList.Keys[i]].Delta;
				return dataIndex;
			}
		}
		private int DataToInner(int dataIndex)
		{
			if (dataIndex < 0) return dataIndex;
			var innerIndex = dataIndex;
			var i = BinarySearch(fDataList.Keys, dataIndex);
			if (i < 0)
				i = ~i - 1;
			if (i >= 0)
			{
				var item = fDataList[fDataList.Keys[i]];
				// A removed record maps to the inner position of the next surviving record. A
				// later record subtracts the run's Delta, so data 9 after a run at 3 with Count 2
				// gives inner 7.
				if (dataIndex >= item.StartDataIndex && dataIndex < item.StartDataIndex + item.Count)
					return item.InnerIndex;
				innerIndex -= item.Delta;
			}
			return innerIndex;
		}
		/// <summary>
		/// 清理
		/// </summary>
		public void Clear()
		{
			fDataList.Clear();
			fNewItemList.Clear();
			// The mode is kept; numbering of added records restarts at -1.
			CurrentNewItemIndex = 0;
			RemovedItemCount = 0;
		}
	}
}
