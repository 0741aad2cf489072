/*
 * Bundles one aircraft record with its organization, workflow and detail objects, and with lists
 * of notes, documents, other documents, approval mappings and approvals. It holds no logic and
 * does not check that these parts refer to the same aircraft.
 */
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class ISNUAViewModel
    {
        public string wf_activity_name { get; set; }
        /// <summary>
        /// This lower-case string is separate from the notes list below, and nothing here copies
        /// between them.
        /// </summary>
        public string notes { get; set; }
        public TrxAircraftViewModel TrxAircraftViewModel { get; set; }
        public MstOrganizationViewModel MstOrganizationViewModel { get; set; }
        public TrxWfViewModel TrxWfViewModel { get; set; }
        public List<TrxAircraftNotesViewModel> TrxAircraftNotesViewModel { get; set; }
        public List<TrxAircraftDocViewModel> TrxAircraftDocViewModel { get; set; }
        /// <summary>
        /// Every list starts null until it is assigned.
        /// </summary>
        public List<MstMappingAircraftApprovalViewModel> MstMappingAircraftApprovalViewModel { get; set; }
        public List<MstMappingAircraftApprovalDtlViewModel> MstMappingAircraftApprovalDtlViewModel { get; set; }
        public List<TrxAircraftApprovalViewModel> TrxAircraftApprovalViewModel { get; set; }
        public MstAircraftDetailsViewModel MstAircraftDetailsViewModel { get; set; }
        public List<TrxAircraftOtherDocViewModel> TrxAircraftOtherDocViewModel { get; set; }
    }
}
