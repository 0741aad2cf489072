/*
 * Serves the aircraft registration form for the organisation held in the session. The GET action
 * builds the form model with the organisation, the SOP type, empty sections and one blank row in
 * each repeating list, fills the dropdowns in ViewBag and keeps the model in TempData. The POST
 * action reads that stored model back. When the posted model is valid, it saves one new aircraft
 * record as a draft and redirects to the aircraft list. Otherwise it rebuilds the dropdowns,
 * stores the model in TempData again and shows the form with its errors.
 */
using System;
using System.Data.Entity;
using PELDAREN.DAL;
using PELDAREN.Helpers;
using PELDAREN.Models;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using PELDAREN.Services;

namespace PELDAREN.Web.Controllers
{
    /// <summary>
    /// Both Register actions share the session key orgId and the TempData key register_data, and
    /// the POST expects the GET to have stored the model under that key in an earlier request.
    /// </summary>
    public class PPPAircraftController : Controller
    {
        [CustomAuthorizeAttribute]
        public ActionResult Register(string id_sop_type)
        {

            PPPAircraftRegisterFormViewModel rfvm = new PPPAircraftRegisterFormViewModel();
            // idOrg is null when the session has no orgId or holds a value that is not a string,
            // because the as cast returns null instead of throwing.
            string idOrg = Session["orgId"] as string;
            rfvm.MstOrganizationViewModel = MstOrganizationDAL.GetOrganizationById(idOrg);


            ((TrxLicenseViewModel)rfvm).id_sop_type = id_sop_type;
            rfvm.TrxAircraftViewModel = new TrxAircraftViewModel();
            rfvm.TrxAircraftViewModel.id_sop_type_aircraft = id_sop_type;

           

            // Each dropdown is a SelectList that submits id_lookup as the value and shows
            // lookup_value as the text.
            ViewBag.CurrencyList = new SelectList(MstLookupDAL.GetFacilityOperation(), "id_lookup", "lookup_value");

            rfvm.RegisterApplicantData = new RegisterApplicantData();
            ViewBag.MaintenanceFacility = new SelectList(MstLookupDAL.GetMaintenanceFacility(), "id_lookup", "lookup_value");
            ViewBag.LetterIntent = new SelectList(MstLookupDAL.GetLetterIntent(), "id_lookup", "lookup_value");
           
            

            rfvm.fasilitiesregister = new FasiliesRegisterFormViewModel();


            rfvm.TotalCrewViewModel = new TotalCrewsRegisterFormViewModel();

            rfvm.BasicAircraft = new BasicAircraft();

            // Each repeating list starts with one row whose is_history is false, so the form
            // renders one blank entry to fill in.
            rfvm.ListOfPilotPersonnel = new List<ListOfPilotPersonnel>();
            rfvm.ListOfPilotPersonnel.Add(new ListOfPilotPersonnel()
            {
                is_history = false
            });
            rfvm.PurposeProcurementViewModel = new PurposeProcurementViewModel();
            ViewBag.DropAircraft = new SelectList(MstLookupDAL.GetAircraftTypeList(), "id_lookup", "lookup_value");

            rfvm.AircraftUtilizationViewModel = new List<AircraftUtilizationViewModel>();
            rfvm.AircraftUtilizationViewModel.Add(new AircraftUtilizationViewModel()
            {
                is_history = false
            });
            rfvm.AircraftUtilizationCrewViewModel = new List<AircraftUtilizationCrewViewModel>();
            rfvm.AircraftUtilizationCrewViewModel.Add(new AircraftUtilizationCrewViewModel()
            {
                is_history = false
            });

            rfvm.ListOfEngineering = new List<ListOfEnginering>();
            rfvm.ListOfEngineering.Add(new ListOfEnginering()
            {
                is_history = false
            });

            rfvm.MstSafetyAspectForm = new MstSafetyAspectForm();
            
            rfvm.ListOfFlight = new List<ListOfFlight>();
            rfvm.ListOfFlight.Add(new ListOfFlight()
            {
                is_history = false
            });

            rfvm.ListOfFoo = new List<ListOfFOO>();
            rfvm.ListOfFoo.Add(new ListOfFOO()
            {
                is_history = false
            });

            

            ViewBag.manufacturer_name = new SelectList(MstLookupDAL.GetAircraftManufacturer(), "id_lookup", "lookup_value");

            // The document upload list comes from lookup WL04, while the PPPU controller uses
            // WL03.
            rfvm.MstDocUploadViewModel = MstLookupDAL.GetDocListByLookupId("WL04");

            // The model is kept in TempData so the POST action can read it back on the next
            // request.
            TempData["register_data"] = rfvm;



            return View(rfvm);
        }

        [HttpPost]
		[CustomAuthorizeAttribute]
		[ValidateAntiForgeryToken]
		public ActionResult Register(PPPAircraftRegisterFormViewModel model)
		{

           

            // rfvm is null when TempData has no register_data entry, and this action only passes
            // it back to TempData without reading its fields.
            PPPAircraftRegisterFormViewModel rfvm = TempData["register_data"] as PPPAircraftRegisterFormViewModel;


          
            if (ModelState.IsValid)
            {
                using (DbEntities db = new DbEntities())
                {
                    // The new key is a GUID in its default 36-character hyphenated form, converted
                    // to upper case.
                    string idAircraft = Guid.NewGuid().ToString().ToUpper();

                    string idOrg = Session["orgId"] as string;



                    // The SOP type, manufacturer, product, category, type name and notes are
                    // copied from the form. The licence type is stored as an empty string and the
                    // registration fields as null, so the record starts as a draft with status NEW.
                    db.t_trx_aircraft.Add(new t_trx_aircraft()
                    {
                        id_trx_aircraft = idAircraft,
                        id_license_type_aircraft = "",
                        id_sop_type_aircraft = model.TrxAircraftViewModel.id_sop_type_aircraft,
                        id_manufacturer = model.TrxAircraftViewModel.id_manufacturer,
                        id_product_type = model.TrxAircraftViewModel.id_product_type,
                        id_category_type = model.TrxAircraftViewModel.id_category_type,
                        type_name = model.TrxAircraftViewModel.type_name,
                        id_org = idOrg,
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
                    
					try
                    {
                        // The only change tracked by this context is the single added aircraft
                        // row, so one call writes just that record.
                        db.SaveChanges();
					}
                   
					
					
					
					catch (System.Data.Entity.Validation.DbEntityValidationException e)
					{
						// The messages of every validation error across all failing entities are
						// joined with "; ", so errors A and B give "A; B". The new exception
						// carries only that joined message.
						var newException = new System.Data.Entity.Validation.DbEntityValidationException(
                            string.Join("; ", e.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage)));
						throw newException;
					}

				}



            }

            // An invalid post shows the form again with its errors, so nothing is saved.
            if (!ModelState.IsValid)
            {
                foreach (var modelState in ViewData.ModelState.Values)
                {
                    foreach (var error in modelState.Errors)
                    {
                        string ErrorMessage = error.ErrorMessage;
                        Exception exception = error.Exception;
                    }
                }
                // The dropdowns are rebuilt because ViewBag values do not carry over from the GET
                // request, and the redisplayed form would otherwise have no lists.
                ViewBag.CurrencyList = new SelectList(MstLookupDAL.GetFacilityOperation(), "id_lookup", "lookup_value");
                ViewBag.MaintenanceFacility = new SelectList(MstLookupDAL.GetMaintenanceFacility(), "id_lookup", "lookup_value");
                ViewBag.LetterIntent = new SelectList(MstLookupDAL.GetLetterIntent(), "id_lookup", "lookup_value");
                ViewBag.DropAircraft = new SelectList(MstLookupDAL.GetAircraftTypeList(), "id_lookup", "lookup_value");
                ViewBag.manufacturer_name = new SelectList(MstLookupDAL.GetAircraftManufacturer(), "id_lookup", "lookup_value");
                // Reading TempData marks the entry for removal, so the stored model is put back to
                // let a later post read it again.
                TempData["register_data"] = rfvm;
                // The posted model is shown instead of rfvm, so the user's entries and the
                // ModelState errors stay on the form.
                return View(model);
            }
            // A valid post ends here and redirects to the aircraft list.
            return RedirectToAction("IndexAircraft", "Home");
        }

    }
}
