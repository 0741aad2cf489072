/*
 * Builds the starting IRPPL registration form model from one SOP mapping entry. It fetches the
 * upload document list keyed by license_type and the applicant by id_applicant. It seeds the
 * instrument rating and medical certificate sections with one blank entry each, then copies the
 * four license ids straight from the mapping.
 */
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System.Collections.Generic;

namespace PELDAREN.DAL
{
    public class IRPPLApplicantDAL
    {
        public static IRPPLRegisterFormViewModel CreateObject(MstMappingSopViewModel CurrentSopRegister)
        {
            IRPPLRegisterFormViewModel IRPPLRegister = new IRPPLRegisterFormViewModel();
            // Here the document list is keyed by license_type, whereas the FAC builder keys it by
            // sop_type, so the same lookup call serves both kinds of key.
            IRPPLRegister.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(CurrentSopRegister.license_type);

            MstApplicantViewModel Applicant = new MstApplicantViewModel();

            Applicant = MstApplicantDAL.GetApplicantById(CurrentSopRegister.id_applicant);
            IRPPLRegister.Applicant = Applicant;


            #region TrxLicInstrumentRating
            // One blank entry per section gives the form a single row to fill; the medical
            // certificate region follows the same pattern.
            List<TrxLicInstrumentRatingViewModel> listTrxLicInstrumentRating = new List<TrxLicInstrumentRatingViewModel>();
            listTrxLicInstrumentRating.Add(new TrxLicInstrumentRatingViewModel());
            IRPPLRegister.TrxLicInstrumentRatingViewModel = listTrxLicInstrumentRating;
            #endregion

            #region TrxLicMedicalCertificate
            List<TrxLicMedicalCertificateViewModel> listTrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
            listTrxLicMedicalCertificateViewModel.Add(new TrxLicMedicalCertificateViewModel());
            IRPPLRegister.TrxLicMedicalCertificateViewModel = listTrxLicMedicalCertificateViewModel;
            #endregion

            #region TrxLicense
            IRPPLRegister.id_applicant = CurrentSopRegister.id_applicant;
            // The category is copied from the mapping's license_category rather than looked up
            // from the license type as the FAC builder does.
            IRPPLRegister.id_license_category = CurrentSopRegister.license_category;
            IRPPLRegister.id_license_type = CurrentSopRegister.license_type;
            IRPPLRegister.id_sop_type = CurrentSopRegister.sop_type;
            #endregion

            return IRPPLRegister;
        }
    }
}
