/*
 * Collects, in discovery order, the types that PlugInFactoryManager finds for one register's
 * CodePlugIn declarations. Subclasses act on the full list once through OnLoaded. Unlike
 * PlugInFactory, it keeps items with duplicate registration names, and enumerating the register
 * yields them all.
 */
using System.Collections;
using System.Collections.Generic;

namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 类型注册器，收集所有符合CodePlugIn声明的类型
    /// </summary>
    public abstract class TypeRegister : IEnumerable<RegItem>
    {
        private readonly List<RegItem> fItems;

        protected TypeRegister(string regName, string description)
        {
            RegName = regName;
            Description = description;
            fItems = new List<RegItem>();
        }

        /// <summary>
        /// 注册名
        /// </summary>
        public string RegName { get; private set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Description { get; private set; }

        internal void Add(RegItem item)
        {
            fItems.Add(item);
        }

        internal void Loaded()
        {
            // The manager calls this after every Add for this register, so OnLoaded can enumerate
            // the complete list.
            OnLoaded(new PlugInFactoryLoadedEventArgs());
        }

        /// <summary>
        /// 所有类型注册完成后调用
        /// </summary>
        protected abstract void OnLoaded(PlugInFactoryLoadedEventArgs e);

        public IEnumerator<RegItem> GetEnumerator()
        {
            return fItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
