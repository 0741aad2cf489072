/*
 * Builds the model for a commercial pilot licence renewal detail page from one licence transaction
 * id and one workflow serial number, filling each section with a separate data-access call.
 * Besides the returned model, it writes dropdown lists into ViewBag, so it only makes sense when
 * called from an action on this controller before that action renders its view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.DAL;

namespace PELDAREN.Web.Controllers
{
    public partial class CPLApplicantController : Controller
    {
        private CPLRenewalApprovalViewModel GetLicenseCPLRenewalDetailBySnAndId(string sn, string id_trx_license)
        {
            CPLRenewalApprovalViewModel result = new CPLRenewalApprovalViewModel();
            // The id must resolve to a licence record, because its flying hours and applicant id
            // are read directly from it below.
            result.TrxLicenseViewModel = TrxLicenseDAL.GetTrxLicenseById(id_trx_license);
            
            result.total_flying_hours = result.TrxLicenseViewModel.total_flying_hours.ToString();
            result.cpl_license_no = MstLicenseDAL.GetLicenseNoByTrxLicenseId(id_trx_license);

            result.Applicant = MstApplicantDAL.GetApplicantById(result.TrxLicenseViewModel.id_applicant);
            result.radio_phone_no = result.Applicant.radio_telephone_number;
            // Uses lookup_value as both the option value and the text, so the selected position is
            // posted back as its display text and not as an id.
            ViewBag.PositionOrPIC = new SelectList(MstLookupDAL.GetLookupListByGroup("Position / PIC"), "lookup_value", "lookup_value");

            result.TrxLicenseNotesViewModel = TrxLicenseNotesDAL.GetListTrxLicenseNotesByLicenseId(id_trx_license);
            result.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            result.TrxLicenseUploadViewModel = new TrxLicenseUploadViewModel();
            result.TrxWfViewModel = TrxWfDAL.GetTrxWfBySn(sn);
            result.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            result.TrxLicAircraftTypeRatingViewModel = TrxLicAircraftTypeRatingDAL.GetListTrxLicAircraftTypeRatingByLicenseId(id_trx_license);
            // A null or empty type-rating list is replaced by a single entry marked is_history, so
            // the view always gets at least one row.
            if(result.TrxLicAircraftTypeRatingViewModel == null || result.TrxLicAircraftTypeRatingViewModel.Count() == 0)
            {
                result.TrxLicAircraftTypeRatingViewModel = new List<TrxLicAircraftTypeRatingViewModel>();

                result.TrxLicAircraftTypeRatingViewModel.Add(new TrxLicAircraftTypeRatingViewModel
                {
                    is_history = true,
                });
            }
            result.TrxLicAircraftCategoryRatingViewModel = TrxLicAircraftCategoryRatingDAL.GetListTrxLicAircraftCategoryRatingWithJoinLookupByLicenseId(id_trx_license);
            result.TrxLicPpcViewModel = TrxLicPpcDAL.GetListTrxLicPpcJoinLookupByLicenseId(id_trx_license);
            result.TrxLicMedicalCertificateViewModel = TrxLicMedicalCertificateDAL.GetListTrxLicMedicalCertificateByLicenseId(id_trx_license);
            result.MstDocUploadViewModel = TrxUploadedDocumentDAL.GetListTrxUploadedDocumentByLicenseIdWithJoin(id_trx_license);

            result.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingWithJoinByLicenseId(id_trx_license);
            // Instrument ratings follow the same rule: with none found, one is_history entry is
            // added.
            if (result.TrxLicInstrumentRatingViewModel == null || result.TrxLicInstrumentRatingViewModel.Count() == 0)
            {
                result.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();

                result.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel
                {
                    is_history = true,
                });
            }
            // These dropdowns post back id_lookup, unlike the position list, which posts the text.
            ViewBag.ratingdrop = new SelectList(MstLookupDAL.GetAircraftRattingList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // Exposes the same category list already stored on the model, for parts of the view
            // that read ViewBag.
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            return result;
        }
    }
}
