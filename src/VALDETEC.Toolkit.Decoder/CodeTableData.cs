/*
 * Keeps code tables (rows of CODE_VALUE, CODE_NAME and a generated pinyin column) in memory and
 * exposes them as an easy search. On a cache miss, CodeTableDataCacheCreator builds a
 * CodeTableData and calls FillData with the registration name. CodeTableEntityEasySearch fetches
 * that object from CacheManager and hands search and key lookup to it. FillData loads the rows
 * through the "CodeTable" plug-in into a DataSet and wraps each DataRow in a CodeTableRow. All
 * rows share one descriptor collection, so data binding sees the three columns as properties.
 * CodeTableSwitcherXml maps XML versions to reader classes, adding any registered through
 * CodeTableXmlAttribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.ConfigXml;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;
using VALDETEC.Toolkit.Xml;
using System.ComponentModel;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// 代码表数据的CacheItemCreator
    /// </summary>
    internal class CodeTableDataCacheCreator : BaseCacheItemCreator<CodeTableData>
    {
        /// <summary>
        /// Single shared creator instance, passed to CacheManager.GetItem whenever a code table is
        /// requested.
        /// </summary>
        public static readonly ICacheItemCreator<CodeTableData> Creator = new CodeTableDataCacheCreator();


        private const string REG_NAME = "_EntityCodeTable";
        private CodeTableDataCacheCreator()
            : base(REG_NAME)
        {
        }

        /// <summary>
        /// 返回代表代码表数据的CodeTableData
        /// </summary>
        /// <param name="key">代码表注册名</param>
        /// <param name="args">没用参数</param>
        /// <returns>代表代码表数据的CodeTableData</returns>
        /// <remarks>响应缓存的CodeTableData在CacheManager进行Remove或ClearAll后会被丢弃（手动不会主动Dispose，靠垃圾回收器回收）。
        /// 响应缓存的CodeTableData在OpenRefresh生效前不会自动刷新。
        /// </remarks>
        public override CodeTableData Create(string key, params object[] args)
        {
            // The cache key is the code table's registration name, and args is ignored; the new
            // object is filled before it is returned to the cache.
            CodeTableData data = new CodeTableData();
            data.FillData(key);
            return data;
        }
    }

    /// <summary>
    /// 由Code Table生成的Entity easy search
    /// </summary>
    public class CodeTableEntityEasySearch : BaseEntityEasySearch
    {
        private readonly IFieldInfo fPyField;
        private readonly IFieldInfo fNameField;
        private readonly IFieldInfo fIdField;
        private readonly CodeTableData fData;
        private readonly EntityEasySearchAttribute fAttribute;


        /// <summary>
        /// 构造CodeTableEntityEasySearch的实例
        /// </summary>
        /// <param name="regName">代码表的注册名</param>
        public CodeTableEntityEasySearch(string regName)
        {
            // These field names must match the column names FillData reads, so the search fields
            // and the in-memory rows describe the same columns.
            this.fIdField = new DecoderFieldInfo("CODE_VALUE", "代码");
            this.fNameField = new DecoderFieldInfo("CODE_NAME", "说明");
            this.fPyField = new DecoderFieldInfo(DecoderConst.PY_FIELD_NAME, "拼音");
            // The table is taken from the cache once, here, and the reference is kept for this
            // instance's lifetime; later cache removals do not affect it.
            this.fData = CacheManager.GetItem(regName, CodeTableDataCacheCreator.Creator);
            // The attribute is built in code rather than read by reflection, and the Attribute
            // override below returns it. CreateDate records the day this search object was
            // constructed.
            this.fAttribute = new EntityEasySearchAttribute(regName)
            {
                Author = ToolkitConst.TOOLKIT,
                CreateDate = DateTime.Today.ToString(ToolkitConst.DATE_FMT_STR),
                Description = string.Format(ObjectUtil.SysCulture, "从代码表{0}转换的EntityEasySearch", regName)
            };

        }

        /// <summary>
        /// 取得Id字段
        /// </summary>
        public override IFieldInfo IdField
        {
            get { return this.fIdField; }
        }

        /// <summary>
        /// 取得Name字段
        /// </summary>
        public override IFieldInfo NameField
        {
            get { return this.fNameField; }
        }

        /// <summary>
        /// 取得PY字段
        /// </summary>
        public override IFieldInfo PyField
        {
            get { return this.fPyField; }
        }

        /// <summary>
        /// 取得属性
        /// </summary>
        public override EntityEasySearchAttribute Attribute
        {
            get
            {
                return this.fAttribute;
            }
        }

        /// <summary>
        /// 快速检索列表：检索指定的项并返回IList
        /// </summary>
        /// <param name="searchType">搜索类型</param>
        /// <param name="value">字段内容</param>
        /// <param name="topCount">检索数量不大于topCount</param>
        /// <param name="argsList">参照参数表</param>
        /// <returns>IList的检索结果</returns>
        protected override IList FastSearch(SearchField searchType, string value, int topCount, IEnumerable<RefEventArgs> argsList)
        {
            // Filtering is lazy and Take stops after topCount matches in table row order: with 25
            // matches and topCount 10, the first 10 rows are returned. A topCount of 0 gives an
            // empty list, and argsList is ignored.
            return this.fData.FastSearch(searchType, value).Take(topCount).ToList();
        }


        /// <summary>
        /// 取得item的键值
        /// </summary>
        /// <param name="item">项目</param>
        /// <returns>键值</returns>
         public override object GetValue(object item)
        {
            // The key of a result item is the raw CODE_VALUE cell of its row.
            return item.Convert<CodeTableRow>().KeyValue;
        }

         public override object FindByKey(object key)
         {
             // A null key, or one matching no row, yields null here rather than an exception.
             return this.fData.FindByKey(key);
         }
    }

    /// <summary>
    /// 代表代码表的数据
    /// </summary>
    [AlwaysCache]
    class CodeTableData : IDisposable
    {
        private readonly DataSet fDataSet;
        private readonly PropertyDescriptorCollection fPropertyCollection;
        /// <summary>
        /// Stays null until FillData runs, so List and both searches depend on FillData having been
        /// called first.
        /// </summary>
        private List<CodeTableRow> fList;

        /// <summary>
        /// 构造CodeTableData的实例
        /// </summary>
        public CodeTableData()
        {
            // The DataSet uses the toolkit's system culture, which governs culture-sensitive
            // comparisons inside it.
            this.fDataSet = new DataSet() { Locale = ObjectUtil.SysCulture };
            // Starts empty and is filled in FillData; every CodeTableRow holds this same
            // collection instance.
            this.fPropertyCollection = new PropertyDescriptorCollection(null);
        }

        /// <summary>
        /// 释放fDataSet的资源
        /// </summary>
        public void Dispose()
        {
            // Only the managed DataSet needs releasing, so the finalizer path, Dispose(false),
            // does nothing.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                this.fDataSet.Dispose();
        }

        /// <summary>
        /// 析构
        /// </summary>
        ~CodeTableData()
        {
            this.Dispose(false);
        }

        public IList<CodeTableRow> List
        {
            get { return this.fList; }
        }

        /// <summary>
        /// 填充数据
        /// </summary>
        /// <param name="regName">代码表注册名</param>
        public void FillData(string regName)
        {
            // The plug-in fills the DataSet, and the selector is disposed right after. The table
            // is then looked up by regName, so Fill must create a table with exactly that name.
            var table = PlugInFactoryManager.CreateInstance<CodeTable>("CodeTable", regName);
            using (var selector = new SqlSelector(VALDETEC.Toolkit.Data.DbContext.EmptyContext, this.fDataSet))
            {
                table.Fill(selector, false);
            }
            var dataTable = this.fDataSet.Tables[regName];
            // The pinyin column is added before the descriptors are built, since the third
            // descriptor below reads that column from the same table.
            EasySearchUtil.CreatePyField(dataTable);
            var columns = dataTable.Columns;

            // Property order is fixed as value, name, pinyin; this is the order data-bound
            // consumers of the rows receive.
            this.fPropertyCollection.Add(new DataColumnDescriptor(columns["CODE_VALUE"]));
            this.fPropertyCollection.Add(new DataColumnDescriptor(columns["CODE_NAME"]));
            this.fPropertyCollection.Add(new DataColumnDescriptor(columns[DecoderConst.PY_FIELD_NAME]));

            // Capacity is preset to the row count, so the list does not grow while rows are
            // wrapped.
            this.fList = new List<CodeTableRow>(dataTable.Rows.Count);
            foreach (DataRow row in dataTable.Rows)
            {
                this.fList.Add(new CodeTableRow(this.fPropertyCollection, row));
            }
        }


        /// <summary>
        /// Id and pinyin use a case-insensitive prefix match, and names use a case-insensitive
        /// substring match. For example, "ab" matches the code "AB01" under Id, but matches a name
        /// like "XabY" only under Name. The result is a lazy query, evaluated when the caller
        /// enumerates it.
        /// </summary>
        public IEnumerable<CodeTableRow> FastSearch(SearchField searchType, string value)
        {
            IEnumerable<CodeTableRow> result = null;

            switch (searchType)
            {
                case SearchField.Id:
                case SearchField.PY:
                    // DBNull cells become "" through ToString, so they never match a non-empty
                    // value, and an empty value matches every row.
                    result = this.fList.Where(item => item.GetValue(searchType).ToString().StartsWith(value, StringComparison.OrdinalIgnoreCase));
                    break;
                case SearchField.Name:
                    result = this.fList.Where(item => item.GetValue(searchType).ToString().IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0);
                    break;
                default:
                    TkDebug.ThrowImpossibleCode(this);
                    break;
            }
            return result;
        }

        public object FindByKey(object key)
        {
            if (key == null)
                return null;
            // Keys are compared as strings, so an int 5 finds a row whose CODE_VALUE is "5". The
            // scan is linear and returns the first match, or null.
            return this.fList.Where(item => item.KeyValue.ToString() == key.ToString()).FirstOrDefault();
        }
    }

    /// <summary>
    /// 代表了代码表的一行内容
    /// </summary>
    class CodeTableRow : ICustomTypeDescriptor
    {
        /// <summary>
        /// The descriptor collection shared by all rows of the same table; it is not copied per
        /// row.
        /// </summary>
        private readonly PropertyDescriptorCollection fProperties;

        private readonly DataRow fRow;

        private readonly DataColumn fNameColumn;

        /// <summary>
        /// 构造CodeTableRow的实例
        /// </summary>
        /// <param name="properties">属性集合</param>
        /// <param name="row">数据行</param>
        public CodeTableRow(PropertyDescriptorCollection properties, DataRow row)
        {
            this.fProperties = properties;
            this.fRow = row;
            try
            {
                // 只是为了显示，允许没有名称的代码表
                this.fNameColumn = row.Table.Columns["CODE_NAME"];

            }
            catch
            {
            }
        }

        /// <summary>
        /// Only the property members of ICustomTypeDescriptor carry data; the others return null or
        /// empty collections.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return null;
        }

        public string GetClassName()
        {
            return null;
        }

        public string GetComponentName()
        {
            return null;
        }

        public TypeConverter GetConverter()
        {
            return null;
        }

        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return new EventDescriptorCollection(null);
        }

        public EventDescriptorCollection GetEvents()
        {
            return new EventDescriptorCollection(null);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored, so every filtered request still gets all three
            // column properties.
            return GetProperties();
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return this.fProperties;
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Returning the row itself means the DataColumnDescriptors receive this CodeTableRow
            // as their component.
            return this;
        }

        public object KeyValue
        {
            get
            {
                // Unlike GetColumnValue, this reads the cell without checking the row state.
                return this.fRow["CODE_VALUE"];
            }
        }

        public object GetValue(SearchField searchType)
        {
            switch (searchType)
            {
                case SearchField.Id:
                    return this.fRow["CODE_VALUE"];
                case SearchField.Name:
                    return this.fRow["CODE_NAME"];
                case SearchField.PY:
                    return this.fRow[DecoderConst.PY_FIELD_NAME];
                default:
                    TkDebug.ThrowImpossibleCode(this);
                    return null;
            }
        }

        public object GetColumnValue(DataColumn column)
        {
            // A deleted DataRow throws when its current values are read, so deleted and detached
            // rows report DBNull instead.
            if (this.fRow.RowState == DataRowState.Detached || this.fRow.RowState == DataRowState.Deleted)
                return DBNull.Value;
            return this.fRow[column];
        }

        public void SetColumnValue(DataColumn column, object value)
        {
            // Writes go straight to the underlying DataRow with no row-state check.
            this.fRow[column] = value;
        }

        public override string ToString()
        {
            // Lists and combo boxes that call ToString show the row's description text rather than
            // its code.
            return fNameColumn == null ? base.ToString() : this.fRow[this.fNameColumn].ToString();
        }
    }

    /// <summary>
    /// 代码表XML的支持器
    /// </summary>
    sealed class CodeTableSwitcherXml : XmlVersionSwitcher
    {


        /// <summary>
        /// 构造CodeTableSwitcherXml的实例
        /// </summary>
        public CodeTableSwitcherXml()
            : base(true)
        {
            // Built-in versions are added first, then every type registered under the CodeTableXml
            // register, each keyed by its attribute's Version.
            this.Add("3.0", typeof(VALDETEC.Toolkit.ConfigXml.CodeTableV3Xml));
            this.Add("3.0H", typeof(VALDETEC.Toolkit.ConfigXml.CodeTableV3HttpXml));
            // The plug-in factory manager is reached through the global variable, so that variable
            // must exist before this constructor runs.
            TkDebug.ThrowIfNoGlobalVariable();
            var reg = AbstractGlobalVariable.Current.InternalPlugInFactoryManager.GetTypeRegister(CodeTableXmlTypeRegister.REG_NAME);
            foreach (RegItem regItem in reg)
            {
                // The as-cast gives null if a registered item carries some other attribute, so
                // attr.Version then fails.
                CodeTableXmlAttribute attr = regItem.Attribute as CodeTableXmlAttribute;
                this.Add(attr.Version, regItem.ObjType);
            }
        }
    }


    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class CodeTableXmlAttribute : Attribute
    {
        /// <summary>
        /// The version string must be non-empty; it becomes the switcher key for the marked class.
        /// </summary>
        public CodeTableXmlAttribute(string version)
        {
            TkDebug.AssertArgumentNullOrEmpty(version, "version", null);
            this.Version = version;
        }

#region Version
		private string _Version;

		/// <summary>
		/// 取得Version
		/// </summary>		
		public string Version
		{
			get
			{
				return this._Version;
			}
			private set
			{
				this._Version = value;
			}
		}
#endregion Version
        
        public override string ToString()
        {
            return string.Format(ObjectUtil.SysCulture, "版本为{0}的CodeTable Xml", this.Version);
        }
            


    }


    /// <summary>
    /// Links this register to CodeTableXmlAttribute and ToolkitConfigXml through the CodePlugIn
    /// attribute; CodeTableSwitcherXml enumerates it by REG_NAME.
    /// </summary>
    [CodePlugIn("CodeTable", typeof(CodeTableXmlAttribute), typeof(ToolkitConfigXml))]
    public sealed class CodeTableXmlTypeRegister : TypeRegister
    {
        public const string REG_NAME = "CodeTableXml";
        internal const string DESCRIPTION = "自定义CodeTableXml注册器";

        public CodeTableXmlTypeRegister()
            : base(REG_NAME, DESCRIPTION)
        {
        }


        protected override void OnLoaded(PlugInFactoryLoadedEventArgs e)
        {
        }
    }



    /// <summary>
    /// 用于DataColumn的属性Descriptor
    /// </summary>
    class DataColumnDescriptor : PropertyDescriptor
    {

        private readonly DataColumn fColumn;
        /// <summary>
        /// 构造DataColumnDescriptor的类
        /// </summary>
        /// <param name="column">列</param>
        public DataColumnDescriptor(DataColumn column)
            : base(column.ColumnName, null)
        {
            this.fColumn = column;
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { return typeof(CodeTableRow); }
        }

        public override object GetValue(object component)
        {
            // The component must be a CodeTableRow; any other object makes the cast throw. Reads
            // go through GetColumnValue to get its row-state check.
            return ((CodeTableRow)component).GetColumnValue(this.fColumn);
        }

        public override bool IsReadOnly
        {
            // Read-only status and value type are taken live from the DataColumn, not copied at
            // construction.
            get { return this.fColumn.ReadOnly; }
        }

        public override Type PropertyType
        {
            get { return this.fColumn.DataType; }
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            ((CodeTableRow)component).SetColumnValue(this.fColumn, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            // This descriptor never reports a value to serialize or reset, and ResetValue does
            // nothing.
            return false;
        }
    }

    /// <summary>
    /// 用于FieldInfo
    /// </summary>
    class DecoderFieldInfo : IFieldInfo
    {
        /// <summary>
        /// Every shorter constructor chains to the five-argument one. The defaults are display name
        /// equal to field name, String type and not a key.
        /// </summary>
        public DecoderFieldInfo(string fieldName)
            : this(fieldName, fieldName, XmlDataType.String)
        {
        }

        public DecoderFieldInfo(string fieldName, string displayName)
            : this(fieldName, displayName, XmlDataType.String)
        {
        }

        public DecoderFieldInfo(string fieldName, XmlDataType dataType)
            : this(fieldName, fieldName, dataType)
        {
        }

        public DecoderFieldInfo(string fieldName, string displayName, XmlDataType dataType)
            : this(fieldName, displayName, dataType, false)
        {
        }

        public DecoderFieldInfo(string fieldName, string displayName, XmlDataType dataType, bool isKey)
        {
            this.DataType = dataType;
            this.DisplayName = displayName;
            this.FieldName = fieldName;
            this.IsKey = isKey;
        }

#region DataType
		private XmlDataType _DataType;

		/// <summary>
		/// 取得DataType
		/// </summary>		
		public XmlDataType DataType
		{
			get
			{
				return this._DataType;
			}
			private set
			{
				this._DataType = value;
			}
		}
#endregion DataType
        
#region DisplayName
		private string _DisplayName;

		/// <summary>
		/// 取得DisplayName
		/// </summary>		
		public string DisplayName
		{
			get
			{
				return this._DisplayName;
			}
			private set
			{
				this._DisplayName = value;
			}
		}
#endregion DisplayName
        
#region FieldName
		private string _FieldName;

		/// <summary>
		/// 取得FieldName
		/// </summary>		
		public string FieldName
		{
			get
			{
				return this._FieldName;
			}
			private set
			{
				this._FieldName = value;
			}
		}
#endregion FieldName

        /// <summary>
        /// Decoder fields are never reported as auto-increment.
        /// </summary>
        public bool IsAutoInc
        {
            get
            {
                return false;
            }
        }

#region IsKey
		private bool _IsKey;

		/// <summary>
		/// 取得IsKey
		/// </summary>		
		public bool IsKey
		{
			get
			{
				return this._IsKey;
			}
			private set
			{
				this._IsKey = value;
			}
		}
#endregion IsKey

        public override string ToString()
        {
            // The doubled braces print literal braces, for example "{CODE_VALUE, String}".
            return string.Format(ObjectUtil.SysCulture, "{{{0}, {1}}}", this.FieldName, this.DataType);
        }

        /// <summary>
        /// 创建int型字段id
        /// </summary>
        /// <returns>int型字段的IFieldInfo</returns>
        public static DecoderFieldInfo CreateIntIdField()
        {
            // Both id factories use the property name "Id", matching the Id member that GetValue
            // reads through IIntKey or IStringKey.
            return new DecoderFieldInfo("Id", "代码", XmlDataType.Int);
        }

        /// <summary>
        /// 创建string型字段id
        /// </summary>
        /// <returns>string型字段的IFieldInfo</returns>
        public static DecoderFieldInfo CreateStringIdField()
        {
            return new DecoderFieldInfo("Id", "代码", XmlDataType.String);
        }

        /// <summary>
        /// 创建name字段
        /// </summary>
        /// <param name="fieldName">字段名称</param>
        /// <returns>字段的IFieldInfo</returns>
        public static DecoderFieldInfo CreateNameField(string fieldName)
        {
            return new DecoderFieldInfo(fieldName, "说明", XmlDataType.String);
        }

        public static DecoderFieldInfo CreatePyField(string fieldName)
        {
            return new DecoderFieldInfo(fieldName, "拼音", XmlDataType.String);
        }


    }
}
