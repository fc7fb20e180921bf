/*
 * Fills bookkeeping fields on an entity before it is saved, chosen by the interfaces it
 * implements. ProcessData sends inserts to ProcessInsertData, which assigns a new key from the
 * context, stamps creator and updater with one timestamp and sets tree data. Updates only restamp
 * updater and time, and other kinds are left untouched.
 */
using VALDETEC.Toolkit.Sys;
using System;

namespace VALDETEC.Toolkit.Data
{
    internal static class IntfUtil
    {
        private const string EXPRESSION = "{UserId}";

        private static string GetCurrentId()
        {
            try
            {
                return Expression.Execute(EXPRESSION);
            }
            catch
            {
                // Any failure evaluating the user expression falls back to the literal id "1", so
                // stamping does not fail on it.
                return "1";
            }
        }

        private static void ProcessInsertData(TkObjectContext context, IObjectSet objectSet, BaseEntityObject obj)
        {
            IIntKey intKey = obj as IIntKey;
            // An int key is checked before a string key; the new id comes from the context, keyed
            // by the entity's table name.
            if (intKey != null)
                intKey.Id = context.GetUniId<int>(obj.TableName);
            else
            {
                IStringKey stringKey = obj as IStringKey;
                if (stringKey != null)
                    stringKey.Id = context.GetUniId<string>(obj.TableName);
            }

            IRecordInfo record = obj as IRecordInfo;
            if (record != null)
            {
                // One DateTime.Now is shared, so create and update values are equal on a new row.
                DateTime now = DateTime.Now;
                string userId = GetCurrentId();
                record.CreateId = record.UpdateId = userId;
                record.CreateDate = record.UpdateDate = now;
            }

            IDbStringTreeNode tree = obj as IDbStringTreeNode;
            if (tree != null)
                DbTreeUtil.SetTree(tree, objectSet);
        }

        private static void ProcessUpdateData(BaseEntityObject obj)
        {
            IRecordInfo record = obj as IRecordInfo;
            if (record != null)
            {
                record.UpdateId = GetCurrentId();
                record.UpdateDate = DateTime.Now;
            }
        }

        public static void ProcessData(TkObjectContext context, IObjectSet objectSet, UpdateKind kind, BaseEntityObject obj)
        {
            switch (kind)
            {
                case UpdateKind.Insert:
                    ProcessInsertData(context, objectSet, obj);
                    break;
                case UpdateKind.Update:
                    ProcessUpdateData(obj);
                    break;
            }
        }
    }
}
