/*
 * Derives, once per entity type, its key property names and a default descending sort over them.
 * The constructor reflects over public and non-public instance properties and keeps those whose
 * EdmScalarPropertyAttribute marks an entity key, in the order reflection returns them. A type
 * with no key property fails the assertion.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using System.Data.Objects.DataClasses;
using System.Data.Objects;
using VALDETEC.Toolkit.Cache;
using VALDETEC.Toolkit.Utility;

namespace VALDETEC.Toolkit.Data
{
    [AlwaysCache]
    internal class EntityTypeData
    {
        #region Constructors
        public EntityTypeData(Type type)
        {
            Keys = new List<string>();
            PropertyInfo[] properties = type.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            EdmScalarPropertyAttribute edmAttribute;
            foreach (PropertyInfo property in properties)
            {
                edmAttribute = AttributeUtil.GetCustomAttribute<EdmScalarPropertyAttribute>(property);
                if (edmAttribute != null && edmAttribute.EntityKeyProperty)
                    Keys.Add(property.Name);
            }
            TkDebug.Assert(Keys.Count > 0, string.Format(ObjectUtil.SysCulture, "类型{0}中没有设置主键", type), type);
            // A single key Id gives it.Id DESC; keys OrderId and LineNo give it.OrderId
            // DESC,it.LineNo DESC, joined by commas.
            if (Keys.Count == 1)
                DefaultOrder = string.Format(ObjectUtil.SysCulture, "it.{0} DESC", Keys[0]);
            else
            {
                StringBuilder builder = new StringBuilder();
                int i = 0;
                foreach (string name in Keys)
                {
                    StringUtil.JoinStringItem(builder, i++, string.Format(ObjectUtil.SysCulture, "it.{0} DESC", name), ",");
                }
                DefaultOrder = builder.ToString();
            }
        }
        #endregion

        #region Public Properties
        public List<string> Keys { get; private set; }
        public string DefaultOrder { get; private set; }
        #endregion
    }
}
