/*
 * Provides easy-search over the members of an enum type. EnumData reflects the enum once into
 * EnumMember records, each holding the member name, its Int32 value, a display name taken from
 * DescriptionAttribute, and that name's pinyin. EnumEntityEasySearch owns one EnumData, which it
 * rebuilds whenever EnumType changes. It forwards fast searches to EnumData, passing itself so
 * that its TopCount and UseOriginValue decide the matching. UseOriginValue also chooses whether
 * the ID is the member name or the integer value, in IdField, GetValue and FindByKey alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Utility;
using VALDETEC.Toolkit.Sys;
using System.Linq;

namespace VALDETEC.Toolkit.Decoder
{
    /// <summary>
    /// Immutable snapshot of an enum's members, with the matching rules used by fast search.
    /// </summary>
    internal class EnumData : IEnumerable<EnumMember>
    {
        /// <summary>
        /// Members in the order reflection returns the enum's fields.
        /// </summary>
        private readonly List<EnumMember> fMembers;
        private Boolean fIsChineseName;
        public EnumData(Type enumType)
        {
            // Type.GetFields also returns the enum's public instance backing field;
            // CreateEnumMember drops it because that field's type is the underlying integer type,
            // not the enum, so only the declared members remain.
            fMembers = enumType.GetFields().Select(field => new { field, member = EnumMember.CreateEnumMember(field, enumType) })
                .Where(c => c.member != null).Select(c => c.member).ToList();
            // True only if every member's display name is entirely double-byte. An enum with no
            // members also gives true, because All holds on an empty list.
            IsChineseName = fMembers.All(item => item.IsChineseName);
        }

        #region IEnumerable<EnumMember> 成员

        public IEnumerator<EnumMember> GetEnumerator()
        {
            return fMembers.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        public Boolean IsChineseName
        {
            get { return fIsChineseName; }
            private set { fIsChineseName = value; }
        }

        /// <summary>
        /// An empty value returns the first TopCount members. Otherwise the input is sorted into
        /// three kinds: it contains Chinese, it is all letters (matched as pinyin), or anything
        /// else (matched as a code). The code case compares against the member name or the integer
        /// value, depending on UseOriginValue. Enums that are not all Chinese-named also accept a
        /// substring match on the display name in the pinyin and code cases. Every result is cut to
        /// TopCount.
        /// </summary>
        internal IEnumerable<EnumMember> FastSearch(EnumEntityEasySearch easySearch, String value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return fMembers.Take(easySearch.TopCount);
            }

            Boolean bChinese = DecoderUtil.ContainsChineseLetter(value);
            Boolean bAllLetter = DecoderUtil.IsAllLetter(value);

            if (IsChineseName)
            {
                if (bChinese)
                {
                    // Chinese input is matched as a substring of the display name, not as a
                    // prefix.
                    return fMembers.Where(item => item.Name.Contains(value)).Take(easySearch.TopCount);
                }
                else if (bAllLetter)
                {
                    if (easySearch.UseOriginValue)
                    {
                        // With UseOriginValue, input such as "ab" matches a member whose name or
                        // pinyin starts with "ab". The comparison is case-sensitive.
                        return fMembers.Where(item => item.OriginValue.StartsWith(value) || item.Py.StartsWith(value)).Take(easySearch.TopCount);
                    }
                    else
                    {
                        return fMembers.Where(item => item.Py.StartsWith(value)).Take(easySearch.TopCount);
                    }
                }
                else
                {
                    // For input such as "1" with UseOriginValue off, the integer text is compared
                    // by prefix, so values 1, 10 and 12 all match.
                    return fMembers.Where(item => easySearch.UseOriginValue ? item.OriginValue.StartsWith(value) : item.Value.ToString().StartsWith(value)).Take(easySearch.TopCount);
                }
            }
            // The display-name substring match is added below because these names may contain
            // Latin text that pinyin prefixes would miss.
            if (bChinese)
            {
                return fMembers.Where(item => item.Name.Contains(value)).Take(easySearch.TopCount);
            }
            else if (bAllLetter)
            {
                if (easySearch.UseOriginValue)
                {
                    return fMembers.Where(item => item.OriginValue.StartsWith(value) || item.Py.StartsWith(value) || item.Name.Contains(value)).Take(easySearch.TopCount);
                }
                return fMembers.Where(item => item.Py.StartsWith(value) || item.Name.Contains(value)).Take(easySearch.TopCount);
            }
            else
            {
                return fMembers.Where(item => (easySearch.UseOriginValue ? item.OriginValue.StartsWith(value) : item.Value.ToString().StartsWith(value)) || item.Name.Contains(value)).Take(easySearch.TopCount);
            }
        }
    }

    /// <summary>
    /// 枚举类的EasySearch
    /// </summary>
    public class EnumEntityEasySearch : BaseEntityEasySearch
    {
        /// <summary>
        /// Field descriptors shared by all instances. Only the integer ID descriptor is declared
        /// with the String data type; the others use DecoderFieldInfo's default.
        /// </summary>
        private static readonly IFieldInfo EnumIdField = new DecoderFieldInfo("Value", "代码", XmlDataType.String);
        private static readonly IFieldInfo OriginIdField = new DecoderFieldInfo("OriginValue", "代码");
        private static readonly IFieldInfo EnumNameField = new DecoderFieldInfo("Name", "说明");
        private static readonly IFieldInfo EnumPyField = new DecoderFieldInfo("Py", "拼音");

        /// <summary>
        /// Rebuilt only when EnumType is assigned a different type.
        /// </summary>
        private EnumData fEnumData;
        private Type fEnumType;
        private Boolean fUseOriginValue;

        /// <summary>
        /// Name-based IDs are the default. This constructor leaves EnumType unset, so a subclass
        /// must assign EnumType before any search or lookup.
        /// </summary>
        internal EnumEntityEasySearch()
        {
            UseOriginValue = true;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="enumType">枚举类型</param>
        public EnumEntityEasySearch(Type enumType) : this() { EnumType = enumType; }


        /// <summary>
        /// 枚举类型
        /// </summary>
        public Type EnumType
        {
            get { return fEnumType; }
            internal set
            {
                // A null type is rejected, so fEnumData is never replaced by an empty snapshot.
                TkDebug.AssertArgumentNull(value, "value", null);
                // Assigning the same type again skips reflecting the enum a second time.
                if (fEnumType != value)
                {
                    fEnumType = value;
                    fEnumData = new EnumData(value);
                }
            }
        }

        /// <summary>
        /// 使用值
        /// </summary>
        public Boolean UseOriginValue { get { return fUseOriginValue; } set { fUseOriginValue = value; } }

        /// <summary>
        /// 使用值的编码是值还是枚举值
        /// </summary>
        public override IFieldInfo IdField { get { return UseOriginValue ? OriginIdField : EnumIdField; } }

        /// <summary>
        /// 显示字段
        /// </summary>
        public override IFieldInfo NameField { get { return EnumNameField; } }

        /// <summary>
        /// 拼音编码字段
        /// </summary>
        public override IFieldInfo PyField
        {
            get
            {
                return EnumPyField;
            }
        }

        /// <summary>
        /// 实现获取加载数据函数，构造器类必须实现其中任意一个LoadData驱动器的接口
        /// </summary>
        /// <param name="searchType">搜索方式</param>
        /// <param name="value">搜索内容</param>
        /// <param name="topCount">返回多少行</param>
        /// <param name="argsList">参数列表</param>
        /// <returns>查找结果</returns>
        protected override IList FastSearch(SearchField searchType, String value, Int32 topCount, IEnumerable<RefEventArgs> argsList)
        {
            // The result is turned into a list here, so TopCount is applied and the lazy filter
            // runs before the list is returned.
            return fEnumData.FastSearch(this, value).ToList();
        }

        /// <summary>
        /// 获取项目主键Id值
        /// </summary>
        /// <param name="item">项目数据对象</param>
        /// <returns>项目主键Id值</returns>
        public override Object GetValue(Object item)
        {
            // With UseOriginValue the ID is the member name string; otherwise it is the boxed
            // Int32 value.
            EnumMember member = item.Convert<EnumMember>();
            return UseOriginValue ? member.OriginValue : (Object)member.Value;
        }

        /// <summary>
        /// 根据主键查找相关记录
        /// <param name="key">主键</param>
        /// </summary>
        public override Object FindByKey(Object key)
        {
            // A null key returns null rather than throwing.
            if (key == null)
            {
                return null;
            }

            // With UseOriginValue, key.ToString() must equal the member name exactly. Otherwise
            // the key is converted to Int32 and compared with Value. For a member A = 1, the key
            // "A" finds it in the first mode and 1 finds it in the second. The first match wins
            // when values repeat.
            return fEnumData.Where(item => UseOriginValue ? item.OriginValue == key.ToString() : item.Value == key.Value<Int32>()).FirstOrDefault();
        }
    }

    /// <summary>
    /// One enum member as seen by search: name, integer value, display text and pinyin.
    /// </summary>
    sealed class EnumMember
    {
        private Int32 fValue;
        private String fOriginValue;
        private String fName;
        private String fPy;
        private Boolean fIsChineseName;

        public EnumMember(FieldInfo fieldInfo, Type enumType)
        {
            OriginValue = fieldInfo.Name;
            // The boxed enum value is unboxed straight to Int32, which requires the enum's
            // underlying type to be Int32; any other underlying type makes this cast throw
            // InvalidCastException.
            Value = (Int32)Enum.Parse(enumType, OriginValue);
            DescriptionAttribute description = AttributeUtil.GetCustomAttribute<DescriptionAttribute>(fieldInfo);
            // DescriptionAttribute text is preferred as the display name; without it the member
            // name is shown.
            Name = description == null ? OriginValue : description.Description;
            Py = StringUtil.GetPY(Name);
            Int32 length = StringUtil.GBEncoding.GetByteCount(Name);
            // The name counts as Chinese only if each character takes exactly two bytes in
            // StringUtil.GBEncoding. A 3-character name must encode to 6 bytes, so one single-byte
            // character makes the result false.
            IsChineseName = length == (Name.Length << 1);
        }

        public Int32 Value { get { return fValue; } private set { fValue = value; } }

        public String OriginValue { get { return fOriginValue; } private set { fOriginValue = value; } }

        public String Name { get { return fName; } private set { fName = value; } }

        public String Py { get { return fPy; } private set { fPy = value; } }

        public Boolean IsChineseName { get { return fIsChineseName; } private set { fIsChineseName = value; } }

        public override String ToString()
        {
            return Name;
        }

        /// <summary>
        /// Returns null for fields whose type is not an enum, such as the enum's backing value
        /// field, so callers can filter them out.
        /// </summary>
        public static EnumMember CreateEnumMember(FieldInfo fieldInfo, Type enumType)
        {
            if (!fieldInfo.FieldType.IsEnum)
            {
                return null;
            }

            return new EnumMember(fieldInfo, enumType);
        }
    }
}
