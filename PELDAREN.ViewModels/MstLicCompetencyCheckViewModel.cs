/*
 * Holds one competency check record tied to a license id as plain settable properties with no
 * logic.
 */
using System;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    public class MstLicCompetencyCheckViewModel
    {
        public string id_trx_lic_competency_check { get; set; }
        public string id_trx_license { get; set; }
        /// <summary>
        /// id_ratting and rating are separate strings, and nothing in this class keeps them in
        /// step.
        /// </summary>
        public string id_ratting { get; set; }
        public string rating { get; set; }
        public string id_air_sim_type { get; set; }
        public Nullable<System.DateTime> checked_date { get; set; }
        public Nullable<System.DateTime> expired_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
    }
}
