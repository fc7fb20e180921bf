/*
 * Declares audit fields for a record: who created it and who last updated it, as string ids, and
 * when each happened, as DateTime values. All four are read-write, so the implementing type
 * decides who fills them.
 */
using System;
using System.Data.Objects.DataClasses;

namespace VALDETEC.Toolkit.Data
{
    /// <summary>
    /// 记录的日志信息
    /// </summary>
    /// <remarks>
    /// 一般用于持久化的倒排日志信息
    /// </remarks>
    public interface IRecordInfo
    {
        /// <summary>记录创建者</summary>
        string CreateId
        {
            get;
            set;
        }

        /// <summary>记录创建日期</summary>
        DateTime CreateDate
        {
            get;
            set;
        }

        /// <summary>记录最后更新者</summary>
        string UpdateId
        {
            get;
            set;
        }

        /// <summary>记录最后更新日期</summary>
        DateTime UpdateDate
        {
            get;
            set;
        }
    }
}
