/*
 * Holds one login account: name and type strings, approval, revision and subscription flags, raw
 * image and document bytes, contact, password-hash and lockout fields, audit fields, and four
 * collections of related objects. The constructor fills each collection with an empty HashSet, so
 * items can be added to a new instance without a null check.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public class t_mst_user_login
    {
        public t_mst_user_login()
        {
            this.t_mst_maping_user_claim = new HashSet<t_mst_maping_user_claim>();
            this.t_mst_maping_user_login = new HashSet<t_mst_maping_user_login>();
            this.t_mst_maping_user_role = new HashSet<t_mst_maping_user_role>();
            this.t_mst_user = new HashSet<t_mst_user>();
        }
    
        /// <summary>
        /// This defaults to Guid.Empty on a new instance until a value is assigned.
        /// </summary>
        public System.Guid Id { get; set; }
        public string IdUserType { get; set; }
        public string FullName { get; set; }
        public string UserName { get; set; }
        public string ReviseNote { get; set; }
        public bool IsApproved { get; set; }
        public bool IsRevised { get; set; }
        public bool IsSubscribed { get; set; }
        public byte[] image_user { get; set; }
        public byte[] id_card_number { get; set; }
        public byte[] letter_of_assignment { get; set; }
        public string Email { get; set; }
        public bool EmailConfirmed { get; set; }
        public string PasswordHash { get; set; }
        public string SecurityStamp { get; set; }
        public string PhoneNumber { get; set; }
        public bool PhoneNumberConfirmed { get; set; }
        public bool TwoFactorEnabled { get; set; }
        /// <summary>
        /// Nullable, unlike the bool and int fields around it, which read false or 0 on a new
        /// instance.
        /// </summary>
        public Nullable<System.DateTime> LockoutEndDateUtc { get; set; }
        public bool LockoutEnabled { get; set; }
        public int AccessFailedCount { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        /// <summary>
        /// This is a separate property from is_active, so assigning one leaves the other unchanged.
        /// </summary>
        public Nullable<bool> IsActive { get; set; }
    
        /// <summary>
        /// The public setter can replace the set, so it is empty and non-null only until
        /// reassigned.
        /// </summary>
        public virtual ICollection<t_mst_maping_user_claim> t_mst_maping_user_claim { get; set; }
        public virtual ICollection<t_mst_maping_user_login> t_mst_maping_user_login { get; set; }
        public virtual ICollection<t_mst_maping_user_role> t_mst_maping_user_role { get; set; }
        public virtual ICollection<t_mst_user> t_mst_user { get; set; }
    }
}
