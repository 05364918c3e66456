/*
 * Adds a string-to-int conversion that never throws.
 */
namespace AutoScale.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// 字符串转整数；非数字为 0
        /// </summary>
        public static int ToInt(this string value)
        {
            int result;
            // On failure TryParse leaves result at 0, so "12a", null and an overflowing
            // "99999999999" all give 0.
            int.TryParse(value, out result);
            return result;
        }
    }
}
