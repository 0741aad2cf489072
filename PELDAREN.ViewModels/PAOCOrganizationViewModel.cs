/*
 * Bundles into one object an organization record, its initial certification and application
 * letter, free-text Notes, and lists of documents, certification team members, notes, document
 * certifications and job aid approvals.
 */
using System.Collections.Generic;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    public class PAOCOrganizationViewModel
    {
        public string Notes { get; set; }
        public TrxOrganizationViewModel TrxOrganizationViewModel { get; set; }
        public TrxOrganizationInitialCerViewModel TrxOrganizationInitialCerViewModel { get; set; }
        /// <summary>
        /// Like the other lists here, this starts as null until a caller assigns it, so code
        /// reading it must set or check it before enumerating.
        /// </summary>
        public List<MstOrganizationDocumentViewModel> ListOfMstOrganizationDocument { get; set; }
        public List<TrxOrganizationCertificationTeamViewModel> ListOfTrxOrganizationCertificationTeam { get; set; }
        public List<TrxOrganizationDocViewModel> ListOfTrxOrganizationDoc { get; set; }
        public List<TrxOrganizationNotesViewModel> ListOfTrxOrganizationNotes { get; set; }
        public List<TrxOrganizationDocCertificationViewModel> ListOfTrxOrganizationDocCertification { get; set; }
        public TrxOrganizationAppLetterViewModel TrxOrganizationAppLetterViewModel { get; set; }
        /// <summary>
        /// JobAidApproval is declared in this namespace, not in PELDAREN.Models.
        /// </summary>
        public List<JobAidApproval> ListJobAidApproval { get; set; }
    }
}
