/*
 * Carries one management person entry for an organization transaction and phase: the position id
 * and name, the person's name and description, history and active flags, and audit fields.
 * TrxOrganizationAppLetterViewModel holds a list of these.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class TrxOrganizationManagementViewModel
    {
        public string id_trx_organization_man_personal { get; set; }
        public string id_trx_org { get; set; }
        public string id_phase { get; set; }
        public string id_personal_position { get; set; }
        public string name_personal_position { get; set; }
        public string personal_name { get; set; }
        public string personal_description { get; set; }
        public bool is_history { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    }
}
