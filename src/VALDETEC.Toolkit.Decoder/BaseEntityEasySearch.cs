/*
 * Defines the shared base for entity "easy search", a lookup that finds a few entities by code,
 * name or pinyin text. Subclasses supply the id, name and pinyin field descriptions, the actual
 * search and key lookup. The public FastSearch(string) lets EasySearchUtil pick the search type
 * from the text itself and caps results at TopCount. The generic subclass fills its fields once,
 * in its constructor, from the EasySearchEntityAttribute on the entity type. GetValue then reads
 * an item's key in the way that attribute chose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Utility;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Decoder
{
    public abstract class BaseEntityEasySearch
    {
        public abstract IFieldInfo IdField { get; }

        public abstract IFieldInfo NameField { get; }

        public abstract IFieldInfo PyField { get; }

        /// <summary>
        /// Implementations return at most topCount matches for value in the field picked by
        /// searchType; the public overload below always passes a null argsList.
        /// </summary>
        protected abstract IList FastSearch(SearchField searchType, string value, int topCount, IEnumerable<RefEventArgs> argsList);


        public abstract object GetValue(object item);

        public abstract object FindByKey(object key);

        protected BaseEntityEasySearch()
        {
            // Every instance starts with the library-wide default limit; callers may change it
            // afterwards through TopCount.
            this.TopCount = EasySearch.DefaultTopCount;
        }


        private EntityEasySearchAttribute fAttribute;

        public virtual EntityEasySearchAttribute Attribute
        {
            get
            {
                // The attribute is looked up on the runtime subclass and cached after the first
                // non-null result; if the type has none, the lookup repeats on every read.
                if (this.fAttribute == null)
                    this.fAttribute = AttributeUtil.GetCustomAttribute<EntityEasySearchAttribute>(this.GetType());
                return this.fAttribute;
            }
        }


        private int fTopCount;

        public int TopCount
        {
            get { return fTopCount; }
            set { fTopCount = value; }
        }


        /// <summary>
        /// Being an iterator, the null checks run only when the sequence is enumerated, not when
        /// the property is read; the id field always comes before the name field.
        /// </summary>
        public virtual IEnumerable<IFieldInfo> DisplayFields
        {
            get
            {
                TkDebug.AssertNotNull(IdField, "没有设置IdField属性", this);
                yield return IdField;
                TkDebug.AssertNotNull(NameField, "没有设置NameField属性", this);
                yield return NameField;
            }
        }

        public IList FastSearch(string value)
        {
            TkDebug.AssertArgumentNull(value, "value", this);

            // The search type is inferred from the shape of the text, so callers of this overload
            // cannot force a search type.
            var searchType = EasySearchUtil.ParseSearchValue(value);
            return FastSearch(searchType, value, TopCount, null);
        }

        /// <summary>
        /// The name field is always set and the pinyin field only when the attribute names one. If
        /// the attribute gives no id property, the key comes from IIntKey or IStringKey. If the
        /// type implements neither, idField and keyType keep whatever the caller passed in. An
        /// explicit id property switches to reflection (KeyType.Field) and sets keyInfo.
        /// </summary>
        internal static void GetEasySearchInfo(Type type, ref PropertyInfo keyInfo, ref DecoderFieldInfo idField, ref KeyType keyType, ref DecoderFieldInfo pyField, out DecoderFieldInfo nameField)
        {
            var attrEntity = AttributeUtil.GetCustomAttribute<EasySearchEntityAttribute>(type);
            TkDebug.AssertNotNull(attrEntity, "dd", null);
            nameField = DecoderFieldInfo.CreateNameField(attrEntity.NameField);

            if (!string.IsNullOrEmpty(attrEntity.PyField))
                pyField = DecoderFieldInfo.CreatePyField(attrEntity.PyField);

            if (string.IsNullOrEmpty(attrEntity.IdField))
            {
                // IIntKey is tested first, so a type implementing both interfaces is treated as an
                // int key.
                if (ObjectUtil.IsSubType(typeof(IIntKey), type))
                {
                    idField = DecoderFieldInfo.CreateIntIdField();
                    keyType = KeyType.IntId;
                }
                else if (ObjectUtil.IsSubType(typeof(IStringKey), type))
                {
                    idField = DecoderFieldInfo.CreateStringIdField();
                    keyType = KeyType.StringId;
                }
            }
            else
            {
                // GetProperty returns null for an unknown name, which the assertion below turns
                // into an error naming the type and the bad IdField.
                keyInfo = type.GetProperty(attrEntity.IdField);
                TkDebug.AssertNotNull(keyInfo, string.Format(ObjectUtil.SysCulture, "类型{0}中并没有定义{1}的字段，请检查EasySearchEntityAttribute的定义是否正确",
                    type, attrEntity.IdField), null);

                keyType = KeyType.Field;

                // The data type comes from the property's CLR type, so an int property yields an
                // int-typed id field, like CreateIntIdField.
                idField = new DecoderFieldInfo(attrEntity.IdField, "代码", DataSetUtil.ConvertTypeToXmlDataType(keyInfo.PropertyType));
            }
        }




    }


    public abstract class BaseEntityEasySearch<T> : BaseEntityEasySearch
        where T : BaseEntityObject
    {
        protected BaseEntityEasySearch()
        {
            // The readonly fields can be passed by ref and out only because this runs inside the
            // constructor; fields the helper leaves untouched stay null or default.
            GetEasySearchInfo(typeof(T), ref fKeyInfo, ref fIdField, ref fKeyType, ref fPyField, out fNameField);
        }


        #region fIdField
        private readonly DecoderFieldInfo fIdField;
        public override IFieldInfo IdField
        {
            get
            {
                return this.fIdField;
            }
        }
        #endregion fIdField

        #region fNameField
        private readonly DecoderFieldInfo fNameField;
        public override IFieldInfo NameField
        {
            get
            {
                return this.fNameField;
            }
        }
        #endregion fNameField

        #region fPyField
        private readonly DecoderFieldInfo fPyField;

        public override IFieldInfo PyField
        {
            get
            {
                return this.fPyField;
            }
        }
        #endregion fPyField

        #region fKeyType

        private readonly KeyType fKeyType;
        #endregion fKeyType

        #region fKeyInfo
        private readonly PropertyInfo fKeyInfo;
        #endregion fKeyInfo

        /// <summary>
        /// The key is read in the way chosen at construction: through the Id of the key interface,
        /// or by reflection on the property named in the attribute.
        /// </summary>
        public override object GetValue(object item)
        {
            TkDebug.AssertArgumentNull(item, "item", this);

            switch (fKeyType)
            {
                case KeyType.StringId:
                    return ((IStringKey)item).Id;
                case KeyType.IntId:
                    return ((IIntKey)item).Id;
                case KeyType.Field:
                    return ObjectUtil.GetValue(fKeyInfo, item);
                default:
                    TkDebug.ThrowImpossibleCode(this);
                    return null;
            }
        }




    }
}
