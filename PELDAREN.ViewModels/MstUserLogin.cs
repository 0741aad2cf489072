/*
 * External-login row linking a Guid-keyed user to a provider key, with added activity and audit
 * fields. Its dates are non-nullable and default to DateTime.MinValue.
 */
using PELDAREN.Models;
using Microsoft.AspNet.Identity.EntityFramework;
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Claims;

namespace PELDAREN.ViewModels
{
    public class MstUserLogin : IdentityUserLogin<Guid>
    {
        public bool is_active { get; set; }

        public string created_by { get; set; }

        [DataType(DataType.DateTime)]
        public DateTime created_date { get; set; }

        public string updated_by { get; set; }

        [DataType(DataType.DateTime)]
        public DateTime updated_date { get; set; }
    }
}
