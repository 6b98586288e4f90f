/*
 * Puts a space before each group of three digits from the right, e.g. 1234567 becomes 1 234 567,
 * stopping at a non-digit such as a leading minus.
 */
using System.Text;

namespace Acme.Plugins.Extensions
{
    public static class StringExtensions
    {
        public static string SetSpaces(this string number)
        {
            var result = new StringBuilder(number);
            for (var i = number.Length - 3; i > 0 && char.IsDigit(number[i - 1]); i -= 3)
            {
                result.Insert(i, ' ');
            }

            return result.ToString();
        }
    }
}
