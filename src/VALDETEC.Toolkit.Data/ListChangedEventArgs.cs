/*
 * Event data that only says whether the list was modified; the flag is fixed when the arguments
 * are built.
 */
using System;

namespace VALDETEC.Toolkit.Data
{
	/// <summary>
	/// 列表改动事件参数
	/// </summary>
	public class ListChangedEventArgs : EventArgs
	{
		bool fIsModified;
		public ListChangedEventArgs(bool isModified)
		{
			IsModified = isModified;
		}
		/// <summary>
		/// 列表是否发生了改动
		/// </summary>
		public bool IsModified
		{
			get { return fIsModified; }
			private set { fIsModified = value; }
		}
	}
}
