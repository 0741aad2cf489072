/*
 * Holds one lookup id and its display value.
 */
namespace PELDAREN.Models
{
    public class sp_get_mapping_licensetypeandwti_by_licensetypeid_Result
    {
        public string id_lookup { get; set; }
        public string lookup_value { get; set; }
    }
}
