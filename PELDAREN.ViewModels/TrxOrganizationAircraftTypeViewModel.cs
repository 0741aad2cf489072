namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Links an organisation id to an aircraft type id and its name.
    /// </summary>
    public class TrxOrganizationAircraftTypeViewModel
    {
        public string id_trx_org_aircraft_type { get; set; }
        public string id_trx_org { get; set; }
        public string id_aircraft_type { get; set; }
        public string name_aircraft_type { get; set; }
    }
}
