/*
 * Carries the added, modified and deleted records of a change set as three lists, stored as given.
 * The generic and non-generic IChangedData members return those same lists. For data contract
 * serialization, the three internal List properties are the members the lists are written and read
 * through.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VALDETEC.Toolkit.Data
{
	/// <summary>
	/// 修改状态记录
	/// </summary>
	/// <typeparam name="T">数据类型.</typeparam>
	[DataContract]
	public sealed class SimpleChangedData<T> : IChangedData<T>, IChangedData
	{
		List<T> fAddedData;
		List<T> fModifiedData;
		List<T> fDeletedData;
		public SimpleChangedData(List<T> addedData, List<T> modifiedData, List<T> deletedData)
		{
			fAddedData = addedData;
			fModifiedData = modifiedData;
			fDeletedData = deletedData;
		}
		/// <summary>
		/// 添加
		/// </summary>
		public IEnumerable<T> AddedData { get { return fAddedData; } }
		/// <summary>
		/// 修改
		/// </summary>
		public IEnumerable<T> ModifiedData { get { return fModifiedData; } }
		/// <summary>
		/// 删除
		/// </summary>
		public IEnumerable<T> DeletedData { get { return fDeletedData; } }

		IEnumerable IChangedData.AddedObjectData { get { return fAddedData; } }
		IEnumerable IChangedData.ModifiedObjectData { get { return fModifiedData; } }
		IEnumerable IChangedData.DeletedObjectData { get { return fDeletedData; } }
		/// <summary>
		/// 添加
		/// </summary>
		[DataMember]
		internal List<T> InternalAddedData
		{
			get { return fAddedData; }
			set
			{
				// Assigning the same list changes nothing. Deserialization fills the fields
				// through these setters, because the data contract serializer does not run the
				// constructor.
				if (fAddedData != value) fAddedData = value;
			}
		}
		/// <summary>
		/// 修改
		/// </summary>
		[DataMember]
		internal List<T> InternalModifiedData
		{
			get { return fModifiedData; }
			set
			{
				if (fModifiedData != value) fModifiedData = value;
			}
		}
		/// <summary>
		/// 删除
		/// </summary>
		[DataMember]
		internal List<T> InternalDeletedData
		{
			get { return fDeletedData; }
			set
			{
				if (fDeletedData != value) fDeletedData = value;
			}
		}

	}
}
