/*
 * A non-generic IList of IViewListCreator that forwards to an inner List through its IList
 * interface, while enumeration is typed. Because List checks element types there, adding or
 * setting a non-IViewListCreator throws ArgumentException, and Contains or IndexOf with one
 * returns false or -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VALDETEC.Toolkit.Data
{
	/// <summary>
	/// 視圖陣列中的單個實體類型記錄
	/// </summary>
	public class ViewListCreatorCollection : IList, IEnumerable<IViewListCreator>
	{
		readonly List<IViewListCreator> fList;
		readonly IList fListIntf;
		public ViewListCreatorCollection()
		{
			fList = new List<IViewListCreator>();
			fListIntf = fList;
		}
		public int Add(object value) => fListIntf.Add(value);

		public void Clear() => fList.Clear();

		public bool Contains(object value) => fListIntf.Contains(value);

		public int IndexOf(object value) => fListIntf.IndexOf(value);

		public void Insert(int index, object value) => fListIntf.Insert(index, value);

		public bool IsFixedSize => fListIntf.IsFixedSize;

		/// <summary>
		/// Always writable; IsFixedSize comes from the inner list and is false.
		/// </summary>
		public bool IsReadOnly => false;

		public void Remove(object value) => fListIntf.Remove(value);

		public void RemoveAt(int index) => fListIntf.RemoveAt(index);

		public object this[int index] { get => fListIntf[index]; set => fListIntf[index] = value; }

		public void CopyTo(Array array, int index) => fListIntf.CopyTo(array, index);

		public int Count => fListIntf.Count;

		public bool IsSynchronized => fListIntf.IsSynchronized;

		public object SyncRoot => fListIntf.SyncRoot;

		public IEnumerator<IViewListCreator> GetEnumerator() => fList.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
