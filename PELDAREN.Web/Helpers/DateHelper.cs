using System;
using System.Globalization;

namespace PELDAREN.Helpers
{
    /// <summary>
    /// Dates as the lists show them, e.g. 05-Mar-2024.
    /// </summary>
    public static class DateHelper
    {
        public static string Display(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture) : string.Empty;
        }

        /// <summary>A date in the Indonesian short form, e.g. 05/03/2024; no date gives an empty string.</summary>
        public static string ToShortDateInaString(this DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) : string.Empty;
        }

        /// <summary>1 gives "Jan", 12 gives "Dec".</summary>
        public static string MonthNumberToText(int month)
        {
            return CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(month);
        }
    }
}
