/*
 * Converts a string into an entity easy-search plugin instance. CanConvertFrom accepts String
 * sources and defers any other type to the base converter. ConvertFrom treats the value's text as
 * a registration name and resolves it through the plugin factory registered as
 * EntityEasySearchPlugInFactory.REG_NAME.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 实体类转换Converter
    /// </summary>
    public sealed class EntityEasySearchConverter : TypeConverter
    {
        /// <summary>
        /// 转换函数
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="sourceType">待转换的类型</param>
        /// <returns>是否可以转换</returns>
        public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            TkDebug.AssertArgumentNull(sourceType, "sourceType", this);
            // Only String is added here; every other source type gets whatever the base
            // TypeConverter answers.
            return sourceType == typeof(String) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// 从指定类型转换对象
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="culture">区域化信息</param>
        /// <param name="value">待转换的类型</param>
        /// <returns>转换后的Entity对象</returns>
        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            TkDebug.AssertArgumentNull(value, "value", this);
            // The whole string is used as the registration name, with no trimming or
            // culture-specific parsing.
            String regName = value.ToString();
            try
            {
                // The instance comes from the factory manager, so the same names work here as in
                // direct factory calls.
                return PlugInFactoryManager.CreateInstance<BaseEntityEasySearch>(EntityEasySearchPlugInFactory.REG_NAME, regName);
            }
            catch (Exception ex)
            {
                // Any lookup or creation failure is rethrown as NotSupportedException, the
                // exception TypeConverter callers expect, and the original is kept as
                // InnerException.
                throw new NotSupportedException(ex.Message, ex);
            }
        }
    }
}
