/*
 * Holds one exam group record for scan uploads: its id, name, finish flag, creation date and a
 * total.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace PELDAREN.ViewModels
{
    public class SpWfSelectTrxGroupExamUploadScanViewModel
    {
        public string id_group_exam { get; set; }
        public string group_name { get; set; }
        public Nullable<bool> is_finish { get; set; }

        /// <summary>
        /// Display and edit templates both render created_date day first as dd/MM/yyyy;
        /// created_date_string is a separate text field that this format does not touch.
        /// </summary>
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> created_date { get; set; }
        public string created_date_string { get; set; }
        public Nullable<int> total { get; set; }
    }
}
