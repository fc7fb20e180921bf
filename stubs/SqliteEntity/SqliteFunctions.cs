// Stand-in for an Entity Framework 4 store provider: the two string functions that System.Data.SQLite.Linq writes
// into SQL (Entity SQL StartsWith, LINQ StartsWith as CHARINDEX) and SQLite lacks.
using System;
using System.Data.SQLite;

namespace VALDETEC.Toolkit.Stubs.SqliteEntity
{
    /// <summary>
    /// StartsWith(text, prefix): 1 when text begins with prefix, else 0.
    /// </summary>
    [SQLiteFunction(Name = "StartsWith", Arguments = 2, FuncType = FunctionType.Scalar)]
    public sealed class StartsWithFunction : SQLiteFunction
    {
        public override object Invoke(object[] args) =>
            args[0] is string text && args[1] is string prefix && text.StartsWith(prefix, StringComparison.Ordinal) ? 1 : 0;
    }

    /// <summary>
    /// CHARINDEX(needle, text): the 1-based position of needle in text, 0 when absent.
    /// </summary>
    [SQLiteFunction(Name = "CHARINDEX", Arguments = 2, FuncType = FunctionType.Scalar)]
    public sealed class CharIndexFunction : SQLiteFunction
    {
        public override object Invoke(object[] args) =>
            args[0] is string needle && args[1] is string text ? text.IndexOf(needle, StringComparison.Ordinal) + 1 : 0;
    }
}
