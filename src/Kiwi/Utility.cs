/*
 * Lowercases a string by the current culture; a null string throws.
 */
namespace Kiwi
{
    public class Utility
    {
        public static string StringToLower(string str)
        {
            return str.ToLower();
        }
    }
}
