/*
 * Describes an approval group by id, code and name, with the same nullable active flag and creator
 * and updater audit fields as the member model.
 */
using PELDAREN.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstApprovalGroupViewModel
    {
        public string id_approval_group { get; set; }
        public string group_code { get; set; }
        public string group_name { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }

    }
}
