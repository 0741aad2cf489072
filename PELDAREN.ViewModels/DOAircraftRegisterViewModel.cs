/*
 * Holds aircraft register form data: inherited aircraft fields, a nested aircraft object, a
 * document name, a change log, a description and document upload entries.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class DOAircraftRegisterViewModel : TrxAircraftViewModel
    {
        public TrxAircraftViewModel TrxAircraftViewModel { get; set; }
        public string DokName { get; set; }
        public string changeLog { get; set; }
        public string desc { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
    }
}
