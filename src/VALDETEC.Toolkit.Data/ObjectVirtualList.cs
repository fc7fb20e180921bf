/*
 * Paged virtual list of T for data binding, wrapping each record in a NormalObjectView and reading
 * records through an ObjectDataCache built from the provider factory. It keeps the current search
 * builder and sort descriptions. Search and Sort swap in new ones, settle unsaved edits, clear the
 * list, and roll the criteria back if the user cancels. CreateProvider builds each provider from
 * the current criteria.
 */
using System;
using System.ComponentModel;
using System.Text;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;
using System.Windows;

namespace VALDETEC.Toolkit.Data
{
	/// <summary>
	/// 与类型T绑定的一个集合类.
	/// </summary>
	/// <typeparam name="T">要绑定的类型.</typeparam>
	public class ObjectVirtualList<T> : BaseViewVirtualList<BaseObjectView<T>, T> where T : class, new()
	{
		readonly PropertyDescriptorCollection fPropertyCollection;
		readonly IPageDataProviderFactory<T> fProviderFactory;
		IParamBuilder fBuilder;
		SortDescriptionCollection fSortDesCollection;

		public ObjectVirtualList(IPageDataProviderFactory<T> providerFactory, int maxBlockCount, int blockSize)
			: base(new ObjectDataCache<T>(maxBlockCount, blockSize, providerFactory))
		{
			fProviderFactory = providerFactory;
			var type = typeof(T);
			var properties = TypeDescriptor.GetProperties(type);
			fPropertyCollection = new PropertyDescriptorCollection(null);
			// Every property of T is wrapped so its descriptor acts on the view objects.
			foreach (PropertyDescriptor descriptor in properties)
			{
				fPropertyCollection.Add(new ObjectRefPropertyDescriptor<T>(descriptor));
			}
			// For entity types, each table-relation attribute adds a descriptor named after the
			// related table.
			if (ObjectUtil.IsSubType(typeof(BaseEntityObject), type))
			{
				//关联表也入索引
				var attributes = Attribute.GetCustomAttributes(type, typeof(BaseTableRelationAttribute));
				foreach (var attr in attributes)
				{
					var relation = attr.Convert<BaseTableRelationAttribute>();
					fPropertyCollection.Add(new RelationPropertyDescriptor(relation.TableName));
				}
			}
		}

		public override PropertyDescriptorCollection PropertyCollection => fPropertyCollection;

		protected internal override BaseObjectView<T> NewVirtualView(int dataIndex)
		{
			return new NormalObjectView<T>(dataIndex, this);
		}

		protected override BaseObjectView<T> NewVirtualView(int dataIndex, object inner)
		{
			return new NormalObjectView<T>(dataIndex, this, inner as T);
		}

		/// <summary>
		/// 集合中添加新项
		/// </summary>
		/// <param name="item">要添加的项</param>
		public void Add(T item)
		{
			// An added item gets index -1; since its data is supplied, the view never loads it.
			base.Add(NewVirtualView(-1, item));
		}

		public override bool Sort(SortDescriptionCollection sortDesc)
		{
			SortDescriptionCollection oldSortDesCollection = fSortDesCollection;
			// Set before DoSearchOrSort so any provider created after the clear uses it; restored
			// if the user cancels.
			fSortDesCollection = sortDesc;
			if (DoSearchOrSort())
				return true;
			fSortDesCollection = oldSortDesCollection;
			return false;
		}

		public override void Search(IParamBuilder builder)
		{
			var oldBuilder = fBuilder;
			fBuilder = builder;
			if (DoSearchOrSort())
			{
				CollectionView.MoveCurrentToFirst();
				CollectionView.Refresh();
			}
			else
				fBuilder = oldBuilder;
		}

		/// <summary>
		/// 执行查询或集合排序操作.
		/// </summary>
		/// <returns>True:如果执行了查询和排序操作, False:如果由于取消而没有执行排序.</returns>
		private bool DoSearchOrSort()
		{
			IEditableCollectionView editable = CollectionView.Convert<IEditableCollectionView>();
			// Pending changes or an open add or edit are settled first: None or Cancel aborts, OK
			// or Yes saves, No discards.
			if (HasChanged || editable.IsAddingNew || editable.IsEditingItem)
			{
				switch (CancelChanges())
				{
					case MessageBoxResult.None:
					case MessageBoxResult.Cancel: return false;
					case MessageBoxResult.OK:
					case MessageBoxResult.Yes:
						SaveChanges(true);
						break;
					case MessageBoxResult.No:
						CancelChanges(false);
						break;
				}
			}
			Clear();//清除记录
			return true;
		}

		protected override IPageDataProvider<T> CreateProvider()
		{
			return fProviderFactory.Create(fBuilder, fSortDesCollection);
		}
	}
}
