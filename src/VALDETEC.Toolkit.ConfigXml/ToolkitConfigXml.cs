namespace VALDETEC.Toolkit.ConfigXml
{
    /// <summary>
    /// 工具包Xml配置文件的基类
    /// </summary>
    public abstract class ToolkitConfigXml
    {
    }
}
