/*
 * Binds one record of T to a position in an ObjectVirtualList, holding the record if one is given
 * and otherwise loading it on first access.
 */
using System;

namespace VALDETEC.Toolkit.Data
{
	/// <summary>
	/// 普通的对象列表,将数据类型以普通方式绑定到表记录.
	/// </summary>
	/// <typeparam name="T">类型参数.</typeparam>
	/// <remarks>多数情况下请使用这个类,而不是<see cref="ObjectView&lt;T&gt;" />.</remarks>
	public sealed class NormalObjectView<T> : BaseObjectView<T> where T : class, new()
	{
		private T fData;
		internal NormalObjectView(int index, ObjectVirtualList<T> parent, T data) : this(index, parent)
		{
			fData = data;
		}
		internal NormalObjectView(int index, ObjectVirtualList<T> parent)
			: base(index, parent)
		{
		}
		/// <summary>
		/// 原始数据
		/// </summary>
		public override T Data
		{
			get
			{
				// Loaded from the owner by index; if that gives null, the next read tries the load
				// again.
				if (fData == null)
					fData = Owner.Load(Index);
				return fData;
			}
		}
	}
}
