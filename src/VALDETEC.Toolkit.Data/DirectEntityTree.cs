/*
 * Concrete tree that reads and writes entities directly through a TkObjectContext, opening a new
 * context for each fetch or save and disposing it afterwards.
 */
using System;
using System.ComponentModel;
using System.Linq;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
   public class DirectEntityTree<TEntity, TKey> : BaseEditableEntityTree<TEntity, TKey>
      where TEntity : BaseEntityObject, IDbTreeNode<TKey>, new()
   {
      public DirectEntityTree()
         : base(String.Empty)
      {
      }

      /// <summary>
      /// 创建实体表对应的TkObjectContext
      /// </summary>
      private static TkObjectContext CreateContext()
      {
         // The context type is looked up from the table name of TEntity through EntityTypeResolver
         // and then instantiated by reflection.
         Type contextType = EntityTypeResolver.GetTypes(TableNameAttribute.GetTableName(typeof(TEntity))).Item1;
         return ObjectUtil.CreateObject(contextType).Convert<TkObjectContext>();
      }

      public override TEntity[] FetchTree(string rootLayer)
      {
         // Loads the rows whose Layer starts with rootLayer, sorted by Layer ascending, so a
         // parent's shorter Layer comes before its children.
         IParamBuilder builder = EntityParamBuilder.CreateStartsWithSql("Layer", XmlDataType.String, rootLayer);
         SortDescriptionCollection sort = new SortDescriptionCollection { new SortDescription("Layer", ListSortDirection.Ascending) };
         using (TkObjectContext context = CreateContext())
            return context.FetchData<TEntity>(builder, sort, 0, 0).ToArray();
      }

      public override void Save(IChangedData<TEntity> changedData)
      {
         using (TkObjectContext context = CreateContext())
            context.SaveData(changedData);
      }
   }
}
