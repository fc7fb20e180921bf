using System.ComponentModel;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
	/// <summary>
	/// 单表数据的工厂类:可用于主表或从表的数据检索
	/// </summary>
	/// <typeparam name="TContext">数据访问上下文的类型</typeparam>
	/// <typeparam name="TEntity">记录类型</typeparam>
	internal class SingleEntityPageDataProviderFactory<TContext, TEntity> : BaseEntityPageDataProviderFactory<TContext, TEntity>
		where TContext : TkObjectContext, new()
		where TEntity : BaseEntityObject, new()
	{
		public SingleEntityPageDataProviderFactory(IParamBuilder builder, SortDescriptionCollection sortDesription, int maxCount) : base(builder, sortDesription, maxCount) { }
	}
}
