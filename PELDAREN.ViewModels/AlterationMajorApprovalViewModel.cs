/*
 * Carries data only: one register record, aircraft and organization details, and lists of
 * documents and notes, plus two strings. It has no behaviour.
 */
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class AlterationMajorApprovalViewModel
    {
        public string Notes { get; set; }
        public string wf_activity_name { get; set; }
        public AlterationMajorRegisterViewModel AlterationMajorRegisterViewModel { get; set; }
        public AircraftData AircraftData { get; set; }
        public MstOrganizationViewModel Organization { get; set; }
        /// <summary>
        /// Neither list is initialized, so each stays null until a caller assigns it.
        /// </summary>
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicenseNotesViewModel> TrxLicenseNotesViewModel { get; set; }
    }
}
