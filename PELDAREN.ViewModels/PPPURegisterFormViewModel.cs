/*
 * Same shape as PPPPURegisterFormViewModel but built on PPApplication and PPAircraftData; all four
 * properties start as null until assigned.
 */
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class PPPURegisterFormViewModel
    {
        public MstAircraftViewModel Aircraft { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public PPApplication Application { get; set; }
        public PPAircraftData AircraftData { get; set; }
    }
}
