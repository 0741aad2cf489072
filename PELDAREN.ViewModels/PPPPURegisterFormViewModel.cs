/*
 * Bundles an aircraft record, a document upload list, an Application and an AircraftData; each
 * starts as null until assigned.
 */
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class PPPPURegisterFormViewModel
    {
        public MstAircraftViewModel Aircraft { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public Application Application { get; set; }
        public AircraftData AircraftData { get; set; }
    }
}
