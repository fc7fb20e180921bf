/*
 * Data-right settings for an EasySearch, assigned in code rather than read from XML.
 */
using VALDETEC.Toolkit.Decoder;

namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// 数据权限的配置，不从Xml读取
    /// </summary>
    public class DataRightConfigItem
    {
        /// <summary>
        /// 将非空的数据权限配置设置到EasySearch上
        /// </summary>
        public static void SetRightConfig(EasySearch easySearch, DataRightConfigItem config)
        {
            // A null config leaves the EasySearch's current DataRightConfig unchanged.
            if (config != null)
                easySearch.DataRightConfig = config;
        }
    }
}
