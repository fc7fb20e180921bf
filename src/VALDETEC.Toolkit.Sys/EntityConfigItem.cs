namespace VALDETEC.Toolkit.Sys
{
    /// <summary>
    /// 实体容器的配置
    /// </summary>
    public class EntityConfigItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">实体容器的名称</param>
        public EntityConfigItem(string name)
        {
            Name = name;
        }

        /// <summary>
        /// 实体容器的名称
        /// </summary>
        public string Name { get; private set; }
    }
}
