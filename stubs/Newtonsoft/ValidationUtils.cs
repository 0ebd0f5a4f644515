// Stand-in for Json.NET's internal Newtonsoft.Json.Utilities.ValidationUtils (the one helper src calls).
using System;

namespace Newtonsoft.Json.Utilities
{
    public static class ValidationUtils
    {
        public static void ArgumentNotNull(object value, string parameterName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }
    }
}
