/*
 * Assembles the approval model for one license in a fixed order: license first, then the applicant
 * named by its id_applicant, then the sections keyed by id_trx_license, and the workflow item
 * keyed by sn.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Data.Entity;
using System.Data.SqlClient;

namespace PELDAREN.DAL
{
    public class CTRPApplicantDAL
    {

        public static CTRPApprovalViewModel GetApprovalDetailBySnAndIdTrxLicense(String sn, string id_trx_license)
        {
            var o = new CTRPApprovalViewModel();
            o.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // Must follow the license load, because the applicant key is read from that record.
            o.Applicant = MstApplicantDAL.GetApplicantById(o.TrxLicenseViewModel.id_applicant);
            o.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.
                GetTrxLicMedicalCertificateByLicenseId(id_trx_license);
            o.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.
                GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            o.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcByLicenseId(id_trx_license);
            o.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // sn and id_trx_license are not checked against each other here.
            o.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            o.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            return o;
        }
    }
}
