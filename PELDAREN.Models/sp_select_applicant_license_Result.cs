/*
 * Lookup entry: id, group, abbreviation and value strings, with no logic.
 */
namespace PELDAREN.Models
{
    public class sp_select_applicant_license_Result
    {
        public string id_lookup { get; set; }
        public string lookup_group { get; set; }
        public string lookup_abbr { get; set; }
        public string lookup_value { get; set; }
    }
}
