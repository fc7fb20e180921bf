/*
 * Keeps an entity set's name and type data, and creates its ObjectSet only on first request, then
 * hands back that same set on later calls.
 */
using System.Data.Objects;
using System.Data.Objects.DataClasses;

namespace VALDETEC.Toolkit.Data
{
    // EntityObjectData的作用就是为了延迟加载ObjectSet，如果在使用ObjectContext.Entities["PE"]之后
    // 添加了子类，那么数据实体就只能返回原始数据，不会返回最新的数据，所以必须要重新获取一把
    // 使用EntityObjectData就是为了实现这样的功能
    internal sealed class EntityObjectData
    {
        #region Fields
        private readonly EntityTypeData fData;
        private object fObjectSet;
        #endregion

        #region Constructors
        public EntityObjectData(string name, EntityTypeData typeData)
        {
            Name = name;
            fData = typeData;
        }
        #endregion

        #region Public Properties
        public string Name { get; private set; }

        public string DefaultOrder
        {
            get
            {
                return fData.DefaultOrder;
            }
        }
        #endregion

        #region Public Methods
        public ObjectSet<T> GetObjectSet<T>(ObjectContext context)
            where T : EntityObject
        {
            // The set is bound to the context and T of the first call; a later call with another T
            // gets null from the as cast.
            if (fObjectSet == null)
                fObjectSet = context.CreateObjectSet<T>(Name);
            return fObjectSet as ObjectSet<T>;
        }
        #endregion
    }
}
