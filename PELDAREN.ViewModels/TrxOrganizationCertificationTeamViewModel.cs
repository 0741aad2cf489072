/*
 * Carries one certification team assignment, linking a user and a position to an organization
 * transaction, with a speciality, an approval flag and audit fields.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxOrganizationCertificationTeamViewModel
    {
        public string id_trx_organization_cer_team { get; set; }
        public string id_trx_org { get; set; }
        public string id_user_cer_team { get; set; }
        public string id_position_cer_team { get; set; }
        public string speciality { get; set; }
        /// <summary>
        /// Unlike the nullable flags below, this is a plain bool and is false when not set.
        /// </summary>
        public bool is_approval { get; set; }
        public Nullable<bool> is_hstory { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
