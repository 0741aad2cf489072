/*
 * Registers a new aircraft for the organisation whose id is held in session, in two steps. The GET
 * action builds an ISTUAViewModel holding the organisation, the license and SOP type for the
 * requested SOP type, and the document list for that SOP type. It fills the dropdown lists in
 * ViewBag and stores the model in TempData under "register_data". The POST action runs only on a
 * valid model: it adds an aircraft row, one document row per listed document and one details row,
 * all linked by a new aircraft id, then saves and redirects. On an invalid model it rebuilds the
 * dropdowns, restores the parts not posted back from TempData and shows the form again.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using System;
using System.Web;
using System.Web.Mvc;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin.Security;

namespace PELDAREN.Web.Controllers
{
    public class ISTUAAircraftController : Controller
    {
        /// <summary>
        /// The model is also kept in TempData so that the POST can restore the organisation and
        /// document list if validation fails.
        /// </summary>
        [CustomAuthorize]
        // GET: ISTUAAircraft/Register
        public async Task<ActionResult> Register(string id_sop_type)
        {
            var tempData = new ISTUAViewModel();
            // The hierarchy record found for this SOP type supplies both the license type id and
            // the display names copied into the aircraft view model below.
            MstHierarchyLicenseViewModel licenseType = MstHierarchyLicenseDAL.GetDataBySopType(id_sop_type);
            string orgId = Session["orgId"] as string;

            tempData.MstOrganizationViewModel = MstOrganizationDAL.GetOrganizationById(orgId);

            tempData.TrxAircraftViewModel = new TrxAircraftViewModel();
            tempData.TrxAircraftViewModel.id_sop_type_aircraft = id_sop_type;
            tempData.TrxAircraftViewModel.id_license_type_aircraft_name = licenseType.id_license_type_value;
            tempData.TrxAircraftViewModel.id_sop_type_aircraft_name = licenseType.id_sop_type_value;
            tempData.TrxAircraftViewModel.id_license_type_aircraft = licenseType.id_license_type;

            // The document list depends on the SOP type, and its order sets the index each
            // uploaded file must use in the POST.
            tempData.TrxAircraftDocViewModel = await MstLookupDAL.GetAircraftDocListByLookupId(id_sop_type);

            // Each dropdown uses id_lookup as the option value and lookup_value as the shown text.
            ViewBag.product_type = new SelectList(await MstLookupDAL.GetAircraftProductType(), "id_lookup", "lookup_value");
            ViewBag.category_type = new SelectList(await MstLookupDAL.GetAircraftCategoryType(), "id_lookup", "lookup_value");
            ViewBag.manufacturer = new SelectList(await MstLookupDAL.GetManufacturer(), "id_lookup", "lookup_value");

            TempData["register_data"] = tempData;

            return View(tempData);
        }


        /// <summary>
        /// A failed validation falls through to redisplay the form, and a success saves and
        /// redirects.
        /// </summary>
        [CustomAuthorize]
        [HttpPost]
        [AcceptVerbs(HttpVerbs.Post)]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Register(ISTUAViewModel model)
        {
            // This may be null if the GET action did not run first or the TempData entry is gone,
            // which the fallback near the end handles.
            var tempData = TempData["register_data"] as ISTUAViewModel;

            if (ModelState.IsValid)
            {
                using (var dbaircraft = new DbEntities())
                {
                    // One uppercase GUID string keys the aircraft and is reused as the foreign key
                    // on every document row and on the details row.
                    string aircraftId = Guid.NewGuid().ToString().ToUpper();
                    string orgId = Session["orgId"] as string;

                    // The aircraft starts as an active draft in the NEW workflow state. Its
                    // registration, delivery code, number, expiry and approval fields are left
                    // null, and its applicant, issuance and revision dates are set to now.
                    dbaircraft.t_trx_aircraft.Add(new t_trx_aircraft()
                    {
                        id_trx_aircraft = aircraftId,
                        id_org = orgId,                        
                        id_license_type_aircraft = model.TrxAircraftViewModel.id_license_type_aircraft,
                        id_sop_type_aircraft = model.TrxAircraftViewModel.id_sop_type_aircraft,
                        id_manufacturer = model.TrxAircraftViewModel.id_manufacturer,
                        id_product_type = model.TrxAircraftViewModel.id_product_type,
                        id_category_type = model.TrxAircraftViewModel.id_category_type,
                        type_name = model.TrxAircraftViewModel.type_name,
                        aircraft_registration_number = null,
                        aircraft_deliveri_code = null,
                        aircraft_number = null,
                        aircarft_notes = model.TrxAircraftViewModel.aircarft_notes,
                        
                        date_of_applicant = DateTime.Now,
                        date_of_issuance = DateTime.Now,
                        date_of_revision = DateTime.Now,
                        
                        expire_date = null,
                        
                        id_wf_status = WorkflowStatus.NEW,                        
                        
                        is_draft = true,
                        is_active = true,
                        approved_code = null,
                        approved_by = null,

                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });


                    // i tracks the position in the posted document list and is used both to index
                    // that list and to build the upload key.
                    int i = 0;
                    foreach (var item in model.TrxAircraftDocViewModel)
                    {
                        // Uploads are matched by position: the first document reads "[0].File",
                        // the second "[1].File", and so on.
                        HttpPostedFileBase docFile = Request.Files["[" + i + "].File"];
                        // With no file at this position, the name and data that came with the
                        // posted model are kept unchanged.
                        if (docFile != null)
                        {
                            model.TrxAircraftDocViewModel[i].doc_file_name = docFile.FileName;
                            using (var binaryReader = new System.IO.BinaryReader(docFile.InputStream)) {
                                // The whole upload of ContentLength bytes is read into memory and
                                // stored in the document row itself.
                                model.TrxAircraftDocViewModel[i].doc_file_data = binaryReader.ReadBytes(docFile.ContentLength);
                            }
                        }

                        // The extension and size come from the posted model, not from the uploaded
                        // file.
                        var trxAircraftDoc = new t_trx_aircraft_doc() {
                            id_trx_aircraft_doc = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_aircraft = aircraftId,
                            id_doc_category = model.TrxAircraftDocViewModel[i].id_doc_category,
                            doc_file_name = model.TrxAircraftDocViewModel[i].doc_file_name,
                            doc_file_extension = model.TrxAircraftDocViewModel[i].doc_file_extension,
                            doc_file_data = model.TrxAircraftDocViewModel[i].doc_file_data,
                            doc_file_size = model.TrxAircraftDocViewModel[i].doc_file_size,
                            is_satisfied = model.TrxAircraftDocViewModel[i].is_satisfied,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        };
                        dbaircraft.t_trx_aircraft_doc.Add(trxAircraftDoc);
                        i++;
                    }


                    // One details row is written per aircraft, mapping the short view-model
                    // property names onto the column names, and its update fields stay null on
                    // creation.
                    dbaircraft.t_trx_aircraft_details.Add(new t_trx_aircraft_details()
                    {
                        id_trx_aircraft_details = Guid.NewGuid().ToString().ToUpper(),
                        id_trx_aircraft = aircraftId,
                        engine_manufacture_name = model.MstAircraftDetailsViewModel.EngManName,
                        engine_type_manufacture_name = model.MstAircraftDetailsViewModel.EngTypManName,
                        total_engine = model.MstAircraftDetailsViewModel.TotEng,
                        propeller_manufacture = model.MstAircraftDetailsViewModel.PropMan,
                        propeller_type_manufacture_name = model.MstAircraftDetailsViewModel.PropTypManName,
                        propeller_number = model.MstAircraftDetailsViewModel.NumProp,
                        powerplan_manufacture = model.MstAircraftDetailsViewModel.PowMan,
                        number_of_seats = model.MstAircraftDetailsViewModel.NumOfSeat,
                        min_amount_pilot = model.MstAircraftDetailsViewModel.MinAmPilot,
                        flight_endurance = model.MstAircraftDetailsViewModel.FlyEnd,
                        max_takeoff_weight = model.MstAircraftDetailsViewModel.MTOW,
                        max_landing_weight = model.MstAircraftDetailsViewModel.MLW,
                        aircraft_description = model.MstAircraftDetailsViewModel.AirDesc,
                        state_operating_his_ownership = model.MstAircraftDetailsViewModel.StateOPHis,
                        total_passanger = model.MstAircraftDetailsViewModel.TotPass,
                        aircraft_weight = model.MstAircraftDetailsViewModel.Weight,
                        total_flight_hours = model.MstAircraftDetailsViewModel.TotFlightHrs,
                        is_active = true,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_date = null,
                        updated_by = null
                    });

                    // Nothing reaches the database before this call, so a single SaveChanges
                    // stores the aircraft, its documents and its details together. An exception is
                    // rethrown unchanged, so no redirect happens.
                    try
                    {
                        dbaircraft.SaveChanges();
                        return RedirectToAction("IndexAircraft", "Home");
                    }
                    catch (Exception) { throw; }
                }
            }

            // ViewBag lasts only for one request, so the dropdown lists must be loaded again
            // before the form is redisplayed.
            ViewBag.product_type = new SelectList(await MstLookupDAL.GetAircraftProductType(), "id_lookup", "lookup_value");
            ViewBag.category_type = new SelectList(await MstLookupDAL.GetAircraftCategoryType(), "id_lookup", "lookup_value");
            ViewBag.manufacturer = new SelectList(await MstLookupDAL.GetManufacturer(), "id_lookup", "lookup_value");
            // Organisation details and the document list are not posted back in full, so they are
            // restored from the data stored by the GET action before the form is shown again. If
            // TempData has expired, they are loaded again from the session and the posted SOP type.
            model.MstOrganizationViewModel = tempData != null ? tempData.MstOrganizationViewModel : MstOrganizationDAL.GetOrganizationById(Session["orgId"] as string);
            model.TrxAircraftDocViewModel = tempData != null ? tempData.TrxAircraftDocViewModel : await MstLookupDAL.GetAircraftDocListByLookupId(model.TrxAircraftViewModel.id_sop_type_aircraft);
            // The model, now with its organisation and documents filled in, is stored again so
            // that a later failed post can restore from it too.
            TempData["register_data"] = model;
            return View(model);
        }
    }
}
