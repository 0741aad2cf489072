/*
 * Groups staff, position, inspector, license and notes text with an aircraft record, an
 * Application, the wf_activity_name string and two lists into one model object.
 */
using PELDAREN.Models;
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class PPPPUApprovalFormViewModel
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "Staff Name")]
        public string staff_name { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Position")]
        public string position { get; set; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Inspector")]
        public string inspector_1 { get; set; }

        /// <summary>
        /// Carries the same Display name as inspector_1, so label helpers render both as Inspector.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Inspector")]
        public string inspector_2 { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Scanned Lisence")]
        public string scanned_lisence { get; set; }

        public string Notes { get; set; }
        public MstAircraftViewModel Aircraft { get; set; }
        public Application Application { get; set; }
        public string wf_activity_name { get; set; }
        /// <summary>
        /// Neither list has an initializer, so both are null until a caller assigns them.
        /// </summary>
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
    }
}
