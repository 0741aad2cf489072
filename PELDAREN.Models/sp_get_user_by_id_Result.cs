/*
 * Holds a user's full profile in one flat object: identity, role, personal data, address parts and
 * contact numbers. It has no methods, so any checks on these values must happen where instances
 * are built or read.
 */
using System;

namespace PELDAREN.Models
{
    public class sp_get_user_by_id_Result
    {
        /// <summary>
        /// A non-nullable Guid that defaults to Guid.Empty when not set.
        /// </summary>
        public System.Guid Id { get; set; }
        public string id_org_type { get; set; }
        public string id_org { get; set; }
        public string UserName { get; set; }
        public string fullname { get; set; }
        /// <summary>
        /// Nullable, unlike Id, so a user may carry no role.
        /// </summary>
        public Nullable<System.Guid> id_role { get; set; }
        public string id_reg { get; set; }
        public string email_address { get; set; }
        public string fax_number { get; set; }
        public string place_of_birth { get; set; }
        /// <summary>
        /// Nullable, so an unknown birth date is null rather than DateTime.MinValue.
        /// </summary>
        public Nullable<System.DateTime> date_of_birth { get; set; }
        public string id_gender { get; set; }
        public string id_nationality { get; set; }
        public string id_state { get; set; }
        public string id_district { get; set; }
        public string id_subdist { get; set; }
        public string id_village { get; set; }
        public string address { get; set; }
        public string address_rt { get; set; }
        public string address_rw { get; set; }
        public string pos_code { get; set; }
        public string employee_number { get; set; }
        public string npwp_number { get; set; }
        public string phone_number { get; set; }
        public string mobile_number { get; set; }
        public string extension_number { get; set; }
        /// <summary>
        /// Both bool flags default to false when not set, so an unset object reads as not approved
        /// and not confirmed.
        /// </summary>
        public bool IsApproved { get; set; }
        public bool EmailConfirmed { get; set; }
    }
}
