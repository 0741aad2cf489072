namespace PELDAREN.ViewModels.RESTCallViewModels.ModelInput
{
    /// <summary>
    /// Holds five string identifiers that make up one user mapping.
    /// </summary>
    public class SiacSetUserMappingModel
    {
        public string user_id { get; set; }
        public string master_user_id { get; set; }
        public string master_org_id { get; set; }
        public string master_poi_id { get; set; }
        public string agency_id { get; set; }
    }
}
