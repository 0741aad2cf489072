/*
 * Assembles the approval-form model for one license: the license record is loaded first, its
 * id_applicant selects the applicant, and the remaining sections are read by id_trx_license,
 * except the workflow item, which is read by sn.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Data.Entity;
using System.Data.SqlClient;

namespace PELDAREN.DAL
{
    public class CPLApplicantDAL
    {


        public static CPLApprovalFormViewModel GetApprovalDetailBySnAndIdTrxLicense(String sn, string id_trx_license)
        {
            var o = new CPLApprovalFormViewModel();
            o.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            // Depends on the license loaded above, since the applicant key comes from that record
            // rather than a parameter; if that record were null this read would throw.
            o.Applicant = MstApplicantDAL.GetApplicantById(o.TrxLicenseViewModel.id_applicant);
            o.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.
                GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            o.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            o.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            o.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcByLicenseId(id_trx_license);
            o.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingByLicenseId(id_trx_license);
            o.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
            o.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            // Only this lookup uses sn, and nothing here checks that the workflow item belongs to
            // id_trx_license.
            o.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            o.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);
            // An empty upload model is created rather than read, so nothing stored fills it.
            o.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            return o;

        }
    }
}
