/*
 * Describes one approval group member, linking a user id to an approval group id, with an active
 * flag and creator and updater audit fields; no validation attributes are declared.
 */
using PELDAREN.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstApprovalGroupMemberViewModel
    {
        public string id_member { get; set; }
        public string id_approval_group { get; set; }
        public string id_user { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }

    }
}
