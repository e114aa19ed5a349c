/*
 * Provides a SQLite scalar function, LaterThan(a, b), that is true only when both text arguments
 * parse as dates and the first is later.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;

namespace MiniHub.ViewModels
{
    [SQLiteFunction(Name = "LaterThan", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class LaterThan : SQLiteFunction
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public override object Invoke(object[] args)
        {
            DateTime t1 = DateTime.MinValue;
            DateTime t2 = DateTime.MinValue;
            // NULL, numeric or missing arguments skip parsing and yield false.
            if ((args.Length == 2) && (args[0] is string) && (args[1] is string))
            {
                // Parsing follows the current culture, so "2024-01-02" versus "2024-01-01" gives
                // true.
                if (DateTime.TryParse((string)args[0],out t1) && DateTime.TryParse((string)args[1],out t2))
                {
                    return t1 > t2;
                }
            }
            // Unparseable input also returns false, not NULL.
            return false;
        }
    }
}
