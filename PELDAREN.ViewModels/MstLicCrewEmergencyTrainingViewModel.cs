/*
 * Holds one emergency training record tied to a license id; the dates and flags are nullable, so
 * unset values stay null.
 */
using System;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    public class MstLicCrewEmergencyTrainingViewModel
    {
        public string id_trx_emergency_training { get; set; }
        public string id_trx_license { get; set; }
        public Nullable<System.DateTime> recurrent_date { get; set; }
        public Nullable<System.DateTime> expired_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
    }
}
