/*
 * Creates the page data provider factory for one entity type without related tables. It passes the
 * search builder, the inherited sort descriptions, and MaxBlockCount as the factory's maximum
 * count.
 */
namespace VALDETEC.Toolkit.Data
{
	/// <summary>
	/// 无关联关联的单个实体集合阐述器
	/// </summary>
	/// <typeparam name="TContext">数据访问使用的上下文类型</typeparam>
	/// <typeparam name="TEntity">实体类型</typeparam>
	public class SingleEntityViewListCreator<TContext, TEntity> : BaseEntityViewListCreator<TContext, TEntity>
		where TContext : TkObjectContext, new()
		where TEntity : BaseEntityObject, new()
	{
		/// <summary>
		/// 建立单个实体的分页数据提供者工厂代理。
		/// </summary>
		/// <param name="builder"></param>
		protected override IPageDataProviderFactory<TEntity> CreatePageDataProviderFactory(IParamBuilder builder)
		{
			return new SingleEntityPageDataProviderFactory<TContext, TEntity>(builder, this.SortDesription, MaxBlockCount);
		}
	}
}
