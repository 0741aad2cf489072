/*
 * User-to-role link row keyed by Guids. It is the user-role type argument of both MstUser and
 * MstRole and adds activity and audit fields.
 */
using PELDAREN.Models;
using Microsoft.AspNet.Identity.EntityFramework;
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Claims;

namespace PELDAREN.ViewModels
{
    public class MstUserRole : IdentityUserRole<Guid>
    {
        public MstUserRole()
        {
        }

        /// <summary>
        /// Takes the user id first and the role id second; swapping the arguments would link the
        /// wrong records.
        /// </summary>
        public MstUserRole(Guid user_id, Guid role_id)
        {
            this.RoleId = role_id;
            this.UserId = user_id;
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
