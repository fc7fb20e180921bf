/*
 * Typed wrapper over Attribute.GetCustomAttribute.
 */
using System;
using System.Reflection;

namespace VALDETEC.Toolkit.Utility
{
    /// <summary>
    /// 特性的工具类
    /// </summary>
    public static class AttributeUtil
    {
        /// <summary>
        /// 取得成员上类型为T的特性，没有时返回null
        /// </summary>
        public static T GetCustomAttribute<T>(MemberInfo member) where T : Attribute
        {
            // Returns null when the member has no such attribute, and throws
            // AmbiguousMatchException when more than one matches.
            return (T)Attribute.GetCustomAttribute(member, typeof(T));
        }
    }
}
