using System;

namespace VALDETEC.Toolkit.Data
{
   public class DirectEntityTree<TEntity, TKey> : BaseEditableEntityTree<TEntity, TKey>
      where TEntity : BaseEntityObject, IDbTreeNode<TKey>, new()
   {
      public DirectEntityTree()
         : base(String.Empty)
      {
      }

      public override TEntity[] FetchTree(string rootLayer)
      {
         throw new NotImplementedException();
      }

      public override void Save(IChangedData<TEntity> changedData)
      {
         throw new NotImplementedException();
      }
   }
}
