namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Links an organisation id to an airline type id and its name.
    /// </summary>
    public class TrxOrganizationAirlineTypeViewModel
    {
        public string id_trx_org_airline_type { get; set; }
        public string id_trx_org { get; set; }
        public string id_airline_type { get; set; }
        public string name_airline_type { get; set; }
    }
}
