/*
 * Supplies one equality test to KDbQuery's where clause.
 */
using System.Collections.Generic;

namespace KiwiCommonDatabase
{
    /// <summary>
    /// column = value, the value bound as a parameter.
    /// </summary>
    public class DbOpEq : BaseDbOp
    {
        private string m_Column;
        private object m_Value;

        public DbOpEq(string column, object value)
        {
            m_Column = column;
            m_Value = value;
        }

        public override string ToSql(List<object> args)
        {
            // Adding to args here keeps the bound values in the same order as the ? marks KDbQuery
            // joins.
            args.Add(m_Value);
            return "\"" + m_Column + "\" = ?";
        }
    }
}
