/*
 * Bundles the data for one aircraft request view into a single object: the aircraft record, its
 * organization, a TrxWfViewModel with an activity name and notes, lists of aircraft notes,
 * documents, approval mappings and approval records, plus aircraft details.
 */
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class ISTUAViewModel
    {
        public string wf_activity_name { get; set; }

        public string notes { get; set; }

        public TrxAircraftViewModel TrxAircraftViewModel { get; set; }

        public MstOrganizationViewModel MstOrganizationViewModel { get; set; }

        public TrxWfViewModel TrxWfViewModel { get; set; }

        public List<TrxAircraftNotesViewModel> TrxAircraftNotesViewModel { get; set; }

        public List<TrxAircraftDocViewModel> TrxAircraftDocViewModel { get; set; }

        /// <summary>
        /// Mappings and their detail rows sit here as two flat lists, while each mapping can also
        /// nest its own detail list, so nothing here keeps the two in step.
        /// </summary>
        public List<MstMappingAircraftApprovalViewModel> MstMappingAircraftApprovalViewModel { get; set; }

        public List<MstMappingAircraftApprovalDtlViewModel> MstMappingAircraftApprovalDtlViewModel { get; set; }

        public List<TrxAircraftApprovalViewModel> TrxAircraftApprovalViewModel { get; set; }

        public MstAircraftDetailsViewModel MstAircraftDetailsViewModel { get; set; }

    }
}
