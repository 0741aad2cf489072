/*
 * Pairs an SOP type id with its display name, both as plain strings.
 */
namespace PELDAREN.ViewModels
{
    public class MstMappingLicenseTypeAndWTIViewModel
    {
        public string SOPTypeId { get; set; }
        public string SOPTypeName { get; set; }
    }
}
