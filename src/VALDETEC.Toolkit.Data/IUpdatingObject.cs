using System.Data.Objects;
using System.Data.Objects.DataClasses;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 支持在保存更改时执行逻辑操作
    /// </summary>
    public interface IUpdatingObject
    {
        /// <summary>
        /// 保存时的执行的操作
        /// </summary>
        /// <param name="context">Entity对象的Context</param>
        /// <param name="objectSet">Entity对象所属的对象集</param>
        /// <param name="parent">Entity对象的所属的Parent对象</param>
        /// <param name="kind">更新的类型</param>
        void OnUpdating(TkObjectContext context, IObjectSet objectSet, BaseEntityObject parent, UpdateKind kind);
    }
}
