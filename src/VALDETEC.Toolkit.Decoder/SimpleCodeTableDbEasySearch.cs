/*
 * Code-table database search created from only a table name; accessing its data right or user info
 * requires the global variable and then yields null.
 */
using System;
using VALDETEC.Toolkit.Right;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Decoder
{
    sealed class SimpleCodeTableDbEasySearch : CodeTableDbEasySearch
    {
        public SimpleCodeTableDbEasySearch(String tableName)
            : base(tableName)
        { }
        /// <summary>
        /// 用户权限
        /// </summary>
        protected override IDataRight DataRight { get { TkDebug.ThrowIfNoGlobalVariable(); return null; } }

        /// <summary>
        /// Like DataRight, this throws when the global variable is missing and otherwise returns no
        /// user.
        /// </summary>
        protected override UserInfo Info { get { TkDebug.ThrowIfNoGlobalVariable(); return null; } }
    }
}
