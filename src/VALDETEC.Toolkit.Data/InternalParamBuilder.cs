/*
 * Holds a settable clause text plus a parameter list that each constructor creates and nothing
 * replaces. Builders that gather parameters first, like LinkParamBuilder, can therefore assign Sql
 * afterwards.
 */
using System.Collections.Generic;
using VALDETEC.Toolkit.Sys;

namespace VALDETEC.Toolkit.Data
{
    internal class InternalParamBuilder : IParamBuilder
    {
        #region Fields
        private string fSql;
        private readonly DbParameterList fParameters;
        #endregion

        #region Constructors
        public InternalParamBuilder()
        {
            // Starts with empty Sql, so IsEmpty reports a new builder as empty until text is set.
            fSql = string.Empty;
            fParameters = new DbParameterList();
        }

        public InternalParamBuilder(string sql, params DbParameter[] parameters)
        {
            fSql = sql;
            fParameters = new DbParameterList();
            fParameters.AddRange(parameters);
        }
        #endregion

        #region Public Properties
        public DbParameterList Parameters
        {
            get
            {
                return fParameters;
            }
        }

        public string Sql
        {
            get
            {
                return fSql;
            }
            set
            {
                fSql = value;
            }
        }
        #endregion
    }
}
