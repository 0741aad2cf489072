/*
 * Holds one exam row: lookup id and label plus nullable selected and passed flags.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class sp_get_basic_certificate_exam_Result
    {
        public string id_lookup { get; set; }
        public string lookup_value { get; set; }
        public string id_basic_certificate { get; set; }
        /// <summary>
        /// Null here is neither true nor false, so test with HasValue or == true.
        /// </summary>
        public Nullable<bool> is_selected { get; set; }
        public Nullable<bool> is_passed { get; set; }
    }
}
