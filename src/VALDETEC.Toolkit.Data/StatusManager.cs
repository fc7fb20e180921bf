/*
 * Derives which record actions are allowed from the state of an editable collection view. While an
 * item is being added or edited, only saving is allowed. Inserting also needs the view to allow
 * adding, and deleting needs removal allowed and a current item.
 */
using System.ComponentModel;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Data
{
	/// <summary>
	/// 数据视图状态处理类
	/// </summary>
	public sealed class StatusManager
	{
		readonly IEditableCollectionView fEditable;
		readonly ICollectionView fSource;

		public StatusManager(ICollectionView collectionView)
		{
			fSource = collectionView;
			fEditable = collectionView as IEditableCollectionView;
			// The view must implement IEditableCollectionView.
			TkDebug.AssertNotNull(fEditable, "", collectionView);
		}

		/// <summary>
		/// 判断保存按钮是否有效
		/// </summary>
		public bool CanSaveItem => fEditable.IsAddingNew || fEditable.IsEditingItem;

		/// <summary>
		/// 判断写入按钮是否有效
		/// </summary>
		public bool CanInsertItem => fEditable.CanAddNew && !CanSaveItem;

		/// <summary>
		/// 判断编辑按钮是否有效
		/// </summary>
		public bool CanEditItem => !CanSaveItem;

		/// <summary>
		/// 判断删除按钮是否有效
		/// </summary>
		public bool CanDeleteItem => fEditable.CanRemove && !fSource.IsCurrentBeforeFirst && !fSource.IsCurrentAfterLast && !CanSaveItem;
	}
}
