/*
 * A repeatable class attribute that names a related table and the field in it that points back to
 * this entity. CreateRelation turns an entity's id into an equality filter on that field.
 */
using System;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class NormalTableRelationAttribute : BaseTableRelationAttribute
    {
        #region Constructors
        public NormalTableRelationAttribute(string tableName, string fieldName)
            : base(tableName)
        {
            FieldName = fieldName;
        }
        #endregion

        #region Public Properties
        public string FieldName { get; private set; }
        #endregion

        #region Public Methods
        public override IParamBuilder CreateRelation(BaseEntityObject obj)
        {
            IStringKey stringId = obj as IStringKey;
            // A string key is tried before an int key; for FieldName MasterId and int id 5, the
            // filter is (it.MasterId = @MasterId) with MasterId bound to 5.
            if (stringId != null)
                return EntityParamBuilder.CreateEqualSql(FieldName, XmlDataType.String, stringId.Id);
            IIntKey intId = obj as IIntKey;
            if (intId != null)
                return EntityParamBuilder.CreateEqualSql(FieldName, XmlDataType.Int, intId.Id);
            TkDebug.ThrowToolkitException(string.Format(ObjectUtil.SysCulture, "{0}需要支持IStringKey或者IIntKey接口", obj.GetType()), obj);
            return null;
        }
        #endregion
    }
}
