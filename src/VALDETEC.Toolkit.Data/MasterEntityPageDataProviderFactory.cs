/*
 * Builds page data providers for master records. It gives each master object, whether newly
 * created or fetched, its own child view list creator, registered under the detail table's name.
 * That name is resolved once from TDetail in the constructor.
 */
using System.ComponentModel;

namespace VALDETEC.Toolkit.Data
{
	/// <summary>
	/// 主表数据的工厂类
	/// </summary>
	/// <typeparam name="TContext">数据访问上下文的类型</typeparam>
	/// <typeparam name="TMaster">主表的类型</typeparam>
	/// <typeparam name="TDetail">明细表的类型</typeparam>
	public class MasterEntityPageDataProviderFactory<TContext, TMaster, TDetail> : BaseEntityPageDataProviderFactory<TContext, TMaster>
		where TContext : TkObjectContext, new()
		where TMaster : BaseEntityObject, IDetailRelationable, new()
		where TDetail : BaseEntityObject, new()
	{
		/// <summary>
		/// 明细表格名
		/// </summary>
		readonly string fDetailTableName;
		public MasterEntityPageDataProviderFactory(IParamBuilder builder, SortDescriptionCollection sortDesription, int maxCount)
			: base(builder, sortDesription, maxCount)
		{
			fDetailTableName = TableNameAttribute.GetTableName(typeof(TDetail));
		}
		void AttachCollectionViewCreator(TMaster obj)
		{
			// A new creator for each master object, so no two masters share one. The call runs on
			// both creation and fetch so that every master gets one.
			var detailViewCreator = new ChildEntityViewListCreator<TContext, TDetail>(null, null, 50, 50);
			obj.SetViewListCreator(fDetailTableName, detailViewCreator);
		}
		/// <summary>
		/// 重写添加时建立子表视图
		/// </summary>
		/// <param name="obj"></param>
		protected override void OnItemCreated(TMaster obj)
		{
			AttachCollectionViewCreator(obj);
		}
		/// <summary>
		/// 重写加载是创建子表视图.
		/// </summary>
		/// <param name="obj"></param>
		protected override void OnItemFetched(TMaster obj)
		{
			AttachCollectionViewCreator(obj);
		}
	}
}
