/*
 * Runs a pilot licence renewal in three steps. The GET Renewal action builds a blank form for an
 * applicant from lookup data and their earlier instrument ratings. The POST Renewal action writes
 * a new draft licence, a link back to the old licence, and its child rows and uploaded documents
 * in one context, saving them with a single SaveChanges call. RenewalRevise loads an existing
 * licence for editing instead. Both GET actions also put their model in TempData under their own
 * key.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;

#endregion

namespace PELDAREN.Web.Controllers
{
    public partial class PPLApplicantController : Controller
    {
        #region 1.Renewal

        /// <summary>
        /// Builds the empty renewal form. The licence category and type come from the hierarchy row
        /// for the SOP type. The contact fields and the radio phone come from the stored applicant
        /// record.
        /// </summary>
        [CustomAuthorize]
        public ActionResult Renewal(string id_applicant, string id_sop_type)
        {
            #region Variable
            MstHierarchyLicenseViewModel mstHierarchyLicenseViewModel = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            var model = new PPLRegisterFormViewModel();
            // This upper-cased GUID is used only to render the form. The POST action makes its own
            // identifier for the rows it saves.
            model.id_trx_license = Guid.NewGuid().ToString().ToUpper();
            model.id_applicant = id_applicant;
            model.id_license_category = mstHierarchyLicenseViewModel.id_license_category;
            model.id_license_type = mstHierarchyLicenseViewModel.id_license_type;
            model.id_sop_type = id_sop_type;            
            model.Applicant = MstApplicantDAL.GetApplicantById(id_applicant);
            model.radio_phone_no = model.Applicant.radio_telephone_number;
            model.TrxLicAircraftCategoryRatingViewModel = new List<TrxLicAircraftCategoryRatingViewModel>();
            model.TrxLicPpcViewModel = new List<TrxLicPpcViewModel>();
            model.TrxLicMedicalCertificateViewModel = new List<TrxLicMedicalCertificateViewModel>();
            model.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId(id_sop_type);
            model.TrxLicInstrumentRatingViewModel = TrxLicInstrumentRatingDAL.GetListTrxLicInstrumentRatingFromByIdApplicant(id_applicant);
            // When the applicant has no earlier instrument ratings, one blank row marked as
            // history is added. The form then always shows at least one rating line. The POST
            // action skips this row unless a checked date, a sim type and an expired date are all
            // filled in.
            if (model.TrxLicInstrumentRatingViewModel == null || model.TrxLicInstrumentRatingViewModel.Count() == 0)
            {
                model.TrxLicInstrumentRatingViewModel = new List<TrxLicInstrumentRatingViewModel>();
                model.TrxLicInstrumentRatingViewModel.Add(new TrxLicInstrumentRatingViewModel {
                    is_history = true
                });
            }            
            // These are the minimum dates for three skill codes under this SOP type. The view gets
            // them through ViewBag.
            ViewBag.SKILL01 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL01");
            ViewBag.SKILL03 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL03");
            ViewBag.SKILL04 = MstMappingSkillLessTimeDAL.GetMinDateBySopTypeAndSkill(id_sop_type, "SKILL04");
            #endregion

            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            // The dropdown lists only the applicant's earlier licences of the same licence type.
            // Its selected value comes back as ppl_license_no, which the POST action treats as the
            // id of the old licence.
            ViewBag.ppl_license_no = new SelectList(MstLicenseDAL.GetOldLicenseRenewalByIdApplicanAndLicenseType(id_applicant, mstHierarchyLicenseViewModel.id_license_type), "id_lookup", "lookup_value");
            ViewBag.HasLicenseMedicalCertificateHistory = true;
            // The model stays in TempData until a later request reads it.
            TempData["renewal_data"] = model;
            return View(model);
        }

        /// <summary>
        /// Saves a renewal submission. If ModelState is invalid, nothing is written, but the user
        /// is still sent to Home/Index.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public ActionResult Renewal(PPLRegisterFormViewModel model)
        {            
            if (ModelState.IsValid)
            {

                // Every Add below is held in this one context and written only by the SaveChanges
                // at the end. A failure there stores none of the rows.
                using (var dbContext = new DbEntities())
                {
                    //Init id trx license Id
                    var idtrxlicense = Guid.NewGuid().ToString().ToUpper();

                    //Get License naumber for newly created id trx_license
                    var licno = dbContext.t_mst_license.Where(a => a.id_mst_license == model.ppl_license_no).Select(a => a.license_no).FirstOrDefault();
                    
                    #region 1. License

                    // The new licence starts as an active draft in NEW workflow status. It takes
                    // the licence number of the old licence being renewed, or null if that id
                    // matches no master licence row.
                    dbContext.t_trx_license.Add(new t_trx_license()
                    {
                        id_trx_license = idtrxlicense,
                        id_license_category = model.id_license_category,
                        id_license_type = model.id_license_type,
                        id_sop_type = model.id_sop_type,
                        id_applicant = model.id_applicant,                            
                        radio_phone_no = model.radio_phone_no,
                        total_flying_hours = model.total_flying_hours,
                        aircraft_category_rating = model.aircraft_category_rating,
                        license_no = licno,
                        notes = "",
                        id_wf_status = WorkflowStatus.NEW,
                        is_draft = true,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now,                                                
                    });

                    #endregion

                    #region 1.a Trx License History
                    // This history row links the new licence to the licence chosen in the form. It
                    // is the only link between the two.
                    dbContext.t_trx_license_his.Add(new t_trx_license_his()
                    {
                        id_trx_license_his = Guid.NewGuid(),
                        id_trx_license = idtrxlicense,
                        id_trx_license_old = model.ppl_license_no,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now                        
                    });

                    #endregion
                    
                    #region 2. Medical Certificate
                    // The flag is set again for each item. An item posted without an existing id
                    // counts as newly entered (is_history false). An item that carried an id
                    // counts as history (true). Every item, either way, is saved under a new id
                    // and tied to the new licence.
                    bool? isHistoryMC = null;
                    if (model.TrxLicMedicalCertificateViewModel != null)
                    {
                        foreach (var itm in model.TrxLicMedicalCertificateViewModel)
                        {
                            isHistoryMC = itm.id_trx_lic_med_certi == null ? false : true;
                            dbContext.t_trx_lic_medical_certificate.Add(new t_trx_lic_medical_certificate()
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = idtrxlicense,
                                med_certi_no = itm.med_certi_no,
                                from_date = itm.from_date,
                                until_date = itm.until_date,
                                is_history = isHistoryMC,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now,
                            });
                        }
                    }
                    #endregion

                    #region 3. Aircraft Category Rating
                    // Same history rule as for medical certificates: a category rating posted with
                    // an id is copied as history, and one without an id is saved as new.
                    bool? isHistoryCR = null;
                    if (model.TrxLicAircraftCategoryRatingViewModel != null)
                    {
                        foreach (var itm in model.TrxLicAircraftCategoryRatingViewModel)
                        {
                            isHistoryCR = itm.id_trx_category_rating == null ? false : true;
                            dbContext.t_trx_lic_aircraft_category_rating.Add(new t_trx_lic_aircraft_category_rating()
                            {
                                id_trx_category_rating = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = idtrxlicense,
                                id_class_rating = itm.id_class_rating,
                                issued_date = itm.issued_date,
                                is_history = isHistoryCR,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now,
                            });
                        }
                    }
                    #endregion

                    #region 4. PPC
                    // PPC rows follow the same rule. The posted id only decides is_history and is
                    // never reused as the key.
                    bool? isHistoryPPC = null;
                    if (model.TrxLicPpcViewModel != null)
                    {
                        foreach (var itm in model.TrxLicPpcViewModel)
                        {
                            isHistoryPPC = itm.id_trx_lic_ppc == null ? false : true;
                            dbContext.t_trx_lic_ppc.Add(new t_trx_lic_ppc()
                            {
                                id_trx_license = idtrxlicense,
                                id_trx_lic_ppc = Guid.NewGuid().ToString().ToUpper(),
                                id_ppc_type_rating = itm.id_ppc_type_rating,
                                ppc_type_rating = itm.ppc_type_rating,
                                id_air_sim_type = itm.id_air_sim_type,
                                checked_date = itm.checked_date,
                                expired_date = itm.expired_date,
                                ppc_pic = itm.ppc_pic,
                                is_active = true,
                                is_history = isHistoryPPC,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now,
                            });
                        }
                    }
                    #endregion

                    #region 5. Instrument Rating
                    bool? isHistoryInstRat = null;
                    if (model.TrxLicInstrumentRatingViewModel != null)
                    {
                        foreach (var itm in model.TrxLicInstrumentRatingViewModel)
                        {
                            isHistoryInstRat = itm.id_trx_lic_instrument_rating == null ? false : true;
                            // A rating is saved only if the checked date, a non-empty air/sim type
                            // and the expired date are all present. Rows left partly blank, such
                            // as the placeholder added by the GET action, are dropped without an
                            // error.
                            if (itm.checked_date != null && itm.id_air_sim_type != null && itm.id_air_sim_type != "" && itm.expired_date != null)
                            {
                                dbContext.t_trx_lic_instrument_rating.Add(new t_trx_lic_instrument_rating()
                                {
                                    id_trx_lic_instrument_rating = Guid.NewGuid().ToString(),
                                    id_trx_license = idtrxlicense,
                                    id_air_sim_type = itm.id_air_sim_type,
                                    checked_date = itm.checked_date,
                                    expired_date = itm.expired_date,
                                    is_history = isHistoryInstRat,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now,
                                });
                            }
                        }
                    }
                    #endregion
                    
                    #region 6. Upload Doc
                    // dCI pairs the n-th posted file field with the n-th entry of
                    // MstDocUploadViewModel. For example, with three upload inputs the keys
                    // "[0].File", "[1].File" and "[2].File" fill entries 0, 1 and 2. The model
                    // list must have at least as many entries as Request.Files has keys, or the
                    // indexer throws.
                    int dCI = 0;
                    foreach (string fileName in Request.Files)
                    {
                        // The file is looked up by the index-built key, not by the enumerated key
                        // name.
                        HttpPostedFileBase file = Request.Files["[" + dCI + "].File"];

                        // When no file is found under the key, the document row is still added,
                        // using whatever the model entry already holds.
                        if (file != null)
                        {
                            model.MstDocUploadViewModel[dCI].doc_file_name = file.FileName;
                            using (var poFileNetwork = new System.IO.BinaryReader(file.InputStream))
                            {
                                model.MstDocUploadViewModel[dCI].doc_file_extension = System.IO.Path.GetExtension(model.MstDocUploadViewModel[dCI].doc_file_name);
                                // The whole stream is read into memory as ContentLength bytes. The
                                // saved size, however, comes from the model's doc_file_size, not
                                // from this length.
                                model.MstDocUploadViewModel[dCI].doc_file_data = poFileNetwork.ReadBytes(file.ContentLength);
                            }
                        }

                        // One document row is added for each posted file field, with is_satisfied
                        // left null.
                        dbContext.t_trx_uploaded_document.Add(new t_trx_uploaded_document()
                        {
                            id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = idtrxlicense,
                            id_doc_category = model.MstDocUploadViewModel[dCI].id_doc_category,
                            doc_file_name = model.MstDocUploadViewModel[dCI].doc_file_name,
                            doc_file_extension = model.MstDocUploadViewModel[dCI].doc_file_extension,
                            doc_file_data = model.MstDocUploadViewModel[dCI].doc_file_data,
                            doc_file_size = model.MstDocUploadViewModel[dCI].doc_file_size,
                            is_satisfied = null,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        // The index moves forward even when the file was missing, so the later
                        // entries keep their positions.
                        dCI = dCI + 1;
                    }
                    #endregion

                    // The exception is thrown again unchanged, so a failed save reaches the caller
                    // and the redirect below is not reached.
                    try
                    {
                        dbContext.SaveChanges();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }                              
            }
            // This redirect runs after a successful save and also after invalid input. A failed
            // save never gets here, since its exception propagates first.
            return RedirectToAction("Index", "Home");
        }

        #endregion

        #region 2.RenewalRevise
        /// <summary>
        /// Opens an existing licence for revision. It is identified by a workflow serial number and
        /// the licence id.
        /// </summary>
        [CustomAuthorize]
        public ActionResult RenewalRevise(string p_sn, string p_id_trx_license)
        {
            ViewBag.ratingdrop = new SelectList(MstLicAircraftTypeRattingDAL.GetMasterAircraftRatingList(), "id_mst_aircraft_type", "aircraft_type");
            // The licence detail is loaded by a method of this controller outside this file. Its
            // wf_activity_name is then set to "ACTR" before rendering.
            var model = GetLicensePPLDetailBySnAndId(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACTR";
            ViewBag.aircraft_category_rating = MstLookupDAL.GetAircraftClassRattingList();
            // AircraftOrSIM and airsimtypedrop are built from the same air/sim lookup list and are
            // stored under two ViewBag keys.
            ViewBag.AircraftOrSIM = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
            ViewBag.airsimtypedrop = new SelectList(MstLookupDAL.GetAirSimTypeList(), "id_lookup", "lookup_value");
           
            // As in Renewal, the loaded model is kept in TempData, under its own key, until a
            // later request reads it.
            TempData["revise_data"] = model;
            // The view name is given outright, so this view is rendered whatever the route's
            // action name is.
            return View("RenewalRevise", model);
        }
        #endregion
    }
}
