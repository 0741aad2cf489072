/*
 * Holds one subject row for an approval list, with Display attributes naming its labels and a
 * day-first date format.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class JobAidApproval
    {
        public string id_subject_demontration { get; set; }
        [Display(Name = "Subject")]
        public string name { get; set; }
        /// <summary>
        /// Edit and display both render the date as dd/MM/yyyy; it is nullable, so an empty date
        /// stays null.
        /// </summary>
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [Display(Name = "Date Completed")]
        [DataType(DataType.DateTime)]
        public Nullable<DateTime> date_completed { get; set; }
        [Display(Name = "Reference Document")]
        public string reference_document { get; set; }
        [Display(Name = "CPM")]
        public string cpm { get; set; }
        public bool is_history { get; set; }
    }
}
