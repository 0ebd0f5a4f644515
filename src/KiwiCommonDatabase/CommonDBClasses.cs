using System.Collections.Generic;

namespace KiwiCommonDatabase
{
    /// <summary>
    /// Names the model classes that get a table; a game lists its own in a subclass.
    /// </summary>
    public class CommonDBClasses
    {
        public CommonDBClasses()
        {
        }

        public virtual List<string> GetDaoClasses()
        {
            return new List<string>();
        }
    }
}
