/*
 * Identity role entity keyed by Guid, whose user links are MstUserRole rows, extended with a
 * description, an active flag and audit fields.
 */
using PELDAREN.Models;
using Microsoft.AspNet.Identity.EntityFramework;
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Claims;

namespace PELDAREN.ViewModels
{
    public class MstRole : IdentityRole<Guid, MstUserRole>
    {
        public MstRole()
        {
        }

        /// <summary>
        /// Sets the inherited Identity Name, not role_name, so the two fields start out
        /// independent.
        /// </summary>
        public MstRole(string role_name)
        {
            this.Name = role_name;
        }

        /// <summary>
        /// Kept apart from the inherited Name and limited to 100 characters by validation.
        /// </summary>
        [StringLength(100)]
        public string role_name { get; set; }

        [StringLength(256)]
        public string description { get; set; }

        public bool is_active { get; set; }

        public string created_by { get; set; }

        [DataType(DataType.DateTime)]
        public DateTime created_date { get; set; }

        public string updated_by { get; set; }

        [DataType(DataType.DateTime)]
        public DateTime updated_date { get; set; }

    }
}
