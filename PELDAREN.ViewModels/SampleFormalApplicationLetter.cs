/*
 * Holds the fields of a sample formal AOC application letter as free-text strings plus a list of
 * management personnel, each labelled through Display for forms.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class SampleFormalApplicationLetter
    {
        [Display(Name = "Statement that the application as a formal application for an AOC")]
        public string aoc_file { get; set; }
        [Display(Name = "Full and official name (legal/akte)")]
        public string legal_name { get; set; }
        [Display(Name = "Mailing Address")]
        public string email_address { get; set; }
        [Display(Name = "Primary operating location (base)")]
        public string primary_operating_location { get; set; }
        [Display(Name = "The nature of the proposed operations")]
        public string nature_proposed_operation { get; set; }
        /// <summary>
        /// Labels built from Display show the commencement-date wording for this field, but the
        /// value is a free string with no date format.
        /// </summary>
        [Display(Name = "Desire date for operation to commence")]
        public string comment { get; set; }
        [Display(Name = "Management personnel names and titles")]
        public List<SampleManagementPersonnelNames> ListOfSampleManagementPersonnelNames { get; set; }
    }
}
