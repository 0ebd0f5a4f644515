using System.Collections.Generic;

namespace KiwiCommonDatabase
{
    /// <summary>
    /// A query on the table of T: every row when there are no ops, else the rows matching all ops.
    /// </summary>
    public class KDbQuery<T> where T : BaseDbModel
    {
        private BaseDbOp[] m_Ops;

        public KDbQuery(params BaseDbOp[] ops)
        {
            m_Ops = ops;
        }

        /// <summary>
        /// The where clause (empty when there are no ops), its values added to args in order.
        /// </summary>
        public string GetWhereClause(List<object> args)
        {
            if (m_Ops.Length == 0)
            {
                return "";
            }
            List<string> conditions = new List<string>();
            foreach (BaseDbOp op in m_Ops)
            {
                conditions.Add(op.ToSql(args));
            }
            return " where " + string.Join(" and ", conditions);
        }
    }
}
