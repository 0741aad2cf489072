/*
 * Pairs a menu Guid with a nullable notification count.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_get_lookup_sidebar_technical_Result
    {
        public Nullable<int> count_notification { get; set; }
        /// <summary>
        /// This is not nullable, so an unset id reads as Guid.Empty.
        /// </summary>
        public System.Guid id_menu { get; set; }
    }
}
