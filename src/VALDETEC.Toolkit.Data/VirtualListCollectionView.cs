using System;
using System.Windows.Data;

namespace VALDETEC.Toolkit.Data
{
    // 声明：由虚拟列表的视图问题完成
    public class VirtualListCollectionView<TView, TObject> : ListCollectionView
        where TView : AbstractView<TObject>
    {
        public VirtualListCollectionView(BaseViewVirtualList<TView, TObject> list)
            : base(list)
        {
        }

        public event EventHandler<CancelChangesEventArgs> CancelChanges;
    }
}
