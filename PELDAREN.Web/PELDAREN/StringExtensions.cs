using System.Linq;

namespace PELDAREN
{
    public static class StringExtensions
    {
        public static string UnDash(this object value)
        {
            // Any non-string, null included, becomes empty; a route value of 5 yields "".
            return UnDash(value as string ?? string.Empty);
        }

        public static string UnDash(this string value)
        {
            return (value ?? string.Empty).Replace("-", string.Empty);
        }

        /// <summary>
        /// A profile field that holds several values as a list ("[\"A\",\"B\"]" or "A,B") shown as "A, B"; a single
        /// value stays as it is, null stays null.
        /// </summary>
        public static string ArrayToString(this string value)
        {
            if (value == null)
                return null;
            return string.Join(", ", value.Trim().TrimStart('[').TrimEnd(']').Split(',')
                .Select(a => a.Trim().Trim('"').Trim()).Where(a => a.Length > 0));
        }
    }
}
