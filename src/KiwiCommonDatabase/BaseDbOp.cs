using System.Collections.Generic;

namespace KiwiCommonDatabase
{
    /// <summary>
    /// One condition of a query: writes its SQL and adds the values it binds to args.
    /// </summary>
    public abstract class BaseDbOp
    {
        public abstract string ToSql(List<object> args);
    }
}
