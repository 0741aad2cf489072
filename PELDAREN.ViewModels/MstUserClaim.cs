/*
 * Claim row for a Guid-keyed user, extended with an active flag and audit fields.
 */
using PELDAREN.Models;
using Microsoft.AspNet.Identity.EntityFramework;
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Claims;

namespace PELDAREN.ViewModels
{
    public class MstUserClaim : IdentityUserClaim<Guid>
    {
        public MstUserClaim()
        {
        }

        /// <summary>
        /// Sets only the user id, claim type and claim value. The row's own Id and the audit fields
        /// keep their defaults, so created_date is DateTime.MinValue until it is set.
        /// </summary>
        public MstUserClaim(Guid user_id, string claim_type, string claim_value)
        {
            this.UserId = user_id;
            this.ClaimType = claim_type;
            this.ClaimValue = claim_value;
        }
        
        public bool is_active { get; set; }

        public string created_by { get; set; }

        [DataType(DataType.DateTime)]
        public DateTime created_date { get; set; }

        public string updated_by { get; set; }

        [DataType(DataType.DateTime)]
        public DateTime updated_date { get; set; }
    }
}
