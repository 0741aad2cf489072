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
    }
}
