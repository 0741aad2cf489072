using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Keeps the rating id and the rating text side by side. Both dates are nullable.
    /// </summary>
    public class TrxLicCompetencyCheckViewModel
    {
        public string id_trx_lic_competency_check { get; set; }
        public string id_rating { get; set; }
        public string rating { get; set; }
        public string id_air_sim_type { get; set; }
        public DateTime? checked_date { get; set; }
        public DateTime? expired_date { get; set; }
    }
}
