/*
 * Holds the settings shared by creators of an AbstractViewList: table name, block size and count,
 * placeholder position, default filter and sort. Subclasses build the list in CreateView and
 * expose a Changed event.
 */
using System;
using System.ComponentModel;

namespace VALDETEC.Toolkit.Data {
    public abstract class BaseEntityViewListCreator : IViewListCreator, IListChanged {
        protected BaseEntityViewListCreator() {
        }

        /// <summary>
        /// Only this assembly or subclasses can set this. The generic subclass fills it from
        /// TEntity.
        /// </summary>
        public string TableName { get; protected internal set; }

        public virtual int BlockSize { get; set; }

        public virtual int MaxBlockCount { get; set; }

        public NewItemPlaceholderPosition PlaceholderPosition { get; set; }

        public IParamBuilder Builder { get; set; }

        public SortDescriptionCollection SortDesription { get; set; }

        public abstract AbstractViewList CreateView(IParamBuilder builder);

        public abstract event EventHandler<ListChangedEventArgs> Changed;
    }
}
