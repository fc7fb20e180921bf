/*
 * Provides an easy search backed by a database entity type. Field descriptions come from the
 * generic base, the query condition from a replaceable IEntitySearch (the classic routing by
 * default), and the rows from a new TContext that is disposed after each call.
 */
using System;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Sys;
using VALDETEC.Toolkit.Utility;
using System.Linq;

namespace VALDETEC.Toolkit.Decoder
{

    public class EntityEasySearch<TContext, TEntity> : BaseEntityEasySearch<TEntity>
        where TContext : VALDETEC.Toolkit.Data.TkObjectContext, new()
        where TEntity : BaseEntityObject
    {
        #region Search
        private IEntitySearch fSearch;

        public IEntitySearch Search
        {
            get { return this.fSearch; }
            set { this.fSearch = value; }
        }
        #endregion Search


        public override object FindByKey(object key)
        {
            using (TContext ctx = new TContext())
            {
                IParamBuilder pb = EntityParamBuilder.CreateEqualSql(this.IdField.FieldName, this.IdField.DataType, key);
                // Single throws when no row, or more than one row, has this key.
                return ctx.Query<TEntity>(pb).Single();
            }
        }

        protected override System.Collections.IList FastSearch(SearchField searchType, string value, int topCount, System.Collections.Generic.IEnumerable<RefEventArgs> argsList)
        {
            // Pinyin searches also receive the name field; the classic routing swaps in the pinyin
            // field when the entity declares one.
            IFieldInfo field = searchType == SearchField.Id ? this.IdField : this.NameField;
            IParamBuilder builder = this.fSearch.Search(this, searchType, field, value);
            using (TContext ctx = new TContext())
                return ctx.FetchData<TEntity>(builder, null, 0, topCount).ToList();
        }

        public EntityEasySearch()
        {
            // The classic routing is the default; assigning Search swaps the strategy, for example
            // to CodeTableEntitySearch.
            this.fSearch = ClassicEntitySearch.Search;
        }
    }


    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class EntityEasySearchAttribute : BasePlugInAttribute
    {
        public EntityEasySearchAttribute(string regName)
            : base(regName)
        {

        }


    }
}
