/*
 * Reflection and conversion helpers shared across the toolkit, with culture-dependent work done in
 * the invariant culture held in SysCulture. Convert only checks the type and casts, while Value<T>
 * actually converts: null and DBNull give default(T), enums are parsed from text, and other values
 * go through System.Convert.ChangeType. XmlUtil invokes Value<T> by reflection to turn attribute
 * strings into property values.
 */
using System;
using System.Globalization;
using System.Reflection;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Utility
{
    /// <summary>
    /// 对象的工具类
    /// </summary>
    public static class ObjectUtil
    {
        /// <summary>
        /// 系统使用的区域性
        /// </summary>
        public static readonly CultureInfo SysCulture = CultureInfo.InvariantCulture;

        /// <summary>
        /// 取得参数中第一个类型为T的对象
        /// </summary>
        public static T QueryObject<T>(object[] args)
        {
            // Scans the arguments in order and returns the first match; null args or no match
            // gives default(T), which is null for reference types.
            if (args != null)
                foreach (object arg in args)
                    if (arg is T)
                        return (T)arg;
            return default(T);
        }

        /// <summary>
        /// 创建类型的实例
        /// </summary>
        public static object CreateObject(Type type)
        {
            TkDebug.AssertArgumentNull(type, "type", null);
            // Passing true lets a non-public parameterless constructor be used.
            return Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// child是否是parent的子类型（包括类和接口）
        /// </summary>
        public static bool IsSubType(Type parent, Type child)
        {
            TkDebug.AssertArgumentNull(parent, "parent", null);
            TkDebug.AssertArgumentNull(child, "child", null);
            return parent.IsAssignableFrom(child);
        }

        /// <summary>
        /// 取得对象的属性值
        /// </summary>
        public static object GetValue(PropertyInfo property, object obj)
        {
            TkDebug.AssertArgumentNull(property, "property", null);
            return property.GetValue(obj, null);
        }

        /// <summary>
        /// 将对象转换为类型T，类型不符时抛出ToolkitException
        /// </summary>
        public static T Convert<T>(this object obj)
        {
            if (obj == null)
                return default(T);
            TkDebug.Assert(obj is T, string.Format(SysCulture, "对象{0}不是类型{1}", obj.GetType(), typeof(T)), obj);
            return (T)obj;
        }

        /// <summary>
        /// 对象的字符串值
        /// </summary>
        public static string Value(this object obj)
        {
            if (obj == null)
                return null;
            return System.Convert.ToString(obj, SysCulture);
        }

        /// <summary>
        /// 将对象的值转换为类型T
        /// </summary>
        public static T Value<T>(this object obj)
        {
            if (obj == null || obj == DBNull.Value)
                return default(T);
            if (obj is T)
                return (T)obj;
            // For a Nullable target the underlying type is converted, e.g. "5" to int? becomes
            // ChangeType("5", int) = 5, which then casts to int?.
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // Enum.Parse accepts a member name or numeric text and is case-sensitive, e.g. "2"
            // gives the member whose value is 2.
            if (type.IsEnum)
                return (T)Enum.Parse(type, obj.ToString());
            return (T)System.Convert.ChangeType(obj, type, SysCulture);
        }
    }
}
