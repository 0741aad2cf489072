/*
 * Carries an aircraft form's values between controller and view. It inherits the aircraft fields
 * of TrxAircraftViewModel and also nests a separate TrxAircraftViewModel instance and related
 * record objects, next to flat fields for the numbered form items. Display attributes supply the
 * label text that MVC label helpers render, so the numbering on the form comes from these
 * attributes and not from property order. No property has an initializer, so reference-typed
 * members stay null until a controller or the model binder sets them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PELDAREN.Models;
using System.Web.Mvc;

namespace PELDAREN.ViewModels
{
    public class PKPUAircraftFormViewModel : TrxAircraftViewModel
    {
        /// <summary>
        /// This nested instance is a separate object from the inherited members, so a value set
        /// through it is not seen through this object's own base-class properties; a view must read
        /// whichever one the controller filled.
        /// </summary>
        public TrxAircraftViewModel TrxAircraftViewModel { get; set; }
        /// <summary>
        /// Null unless assigned, so a view that loops over it needs at least an empty list.
        /// </summary>
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public ChangeOwnership ChangeOwnership { get; set; }
        public MortageRecord MortageRecord { get; set; }
        public Evaluation Evaluation { get; set; }
        public RealeaseMortgageRecord RealeaseMortgageRecord { get; set; }
        public IderaEvaluationRecordsForm IderaEvaluationRecordsForm { get; set; }


        [Display(Name = "1. Registration Number")]
        public string Reg_no { get; set; }
        [Display(Name = "2. Nationality and Registration Mark")]
        public string NatioanlityAndRegistrationMarks { get; set; }
        [Display(Name = "3. Name of Manufacturer")]
        public string Manufacturer { get; set; }
        [Display(Name = "4. Aircraft Model Designation")]
        public string AircraftModelDesign { get; set; }
        [Display(Name = "5. Aircraft Serial Number")]
        public string AircraftSerial { get; set; }
        [Display(Name = "6. Year of Manufacture")]
        public string YearOfMan { get; set; }
        [Display(Name = "7. Aircraft Category")]
        public string AircraftCate { get; set; }
        [Display(Name = "8. MTOW")]
        public string MTOW { get; set; }
        [Display(Name = "9.1 TCDS")]
        public string TCDS { get; set; }
        [Display(Name = "9.2 Actual")]
        public string Actual { get; set; }
        [Display(Name = "10. Engine Make and Model")]
        public string EngineMakeModel { get; set; }
        /// <summary>
        /// Labels "1" to "4" name only a position, so the view has to place them under a heading
        /// label, such as item 10, for them to read sensibly.
        /// </summary>
        [Display(Name = "1")]
        public string Engine1 { get; set; }
        [Display(Name = "2")]
        public string Engine2 { get; set; }
        [Display(Name = "3")]
        public string Engine3 { get; set; }
        [Display(Name = "4")]
        public string Engine4 { get; set; }
        [Display(Name = "12. Propeller Make and Model")]
        public string PropellerManMod { get; set; }
        [Display(Name = "1")]
        public string EngineSN1 { get; set; }
        [Display(Name = "2")]
        public string EngineSN2 { get; set; }
        [Display(Name = "3")]
        public string EngineSN3 { get; set; }
        [Display(Name = "4")]
        public string EngineSN4 { get; set; }

        [Display(Name = "Ref")]
        public string ProcRef { get; set; }

        /// <summary>
        /// Non-nullable, so when the form posts no value the MVC binder treats it as required and
        /// the property keeps DateTime.MinValue; the nullable Date below stays null instead.
        /// </summary>
        [Display(Name = "Date")]
        public DateTime ProcDate { get; set; }

        [Display(Name = "Operator")]
        public string ProcOperator { get; set; }

        [Display(Name = "Aircraft Type(s)")]
        public string airraftType1 { get; set; }
        public string airraftType2 { get; set; }
        public string airraftType3 { get; set; }
        public string airraftType4 { get; set; }

        /// <summary>
        /// An empty display name renders an empty label, so only the surrounding markup identifies
        /// these four fields.
        /// </summary>
        [Display(Name = "")]
        public string Tot1 { get; set; }
        [Display(Name = "")]
        public string Tot2 { get; set; }
        [Display(Name = "")]
        public string Tot3 { get; set; }
        [Display(Name = "")]
        public string Tot4 { get; set; }
        public string Evidence { get; set; }
        [Display(Name = "Ref")]
        public string EviRef { get; set; }
        /// <summary>
        /// Held as a string, so the binder does no date parsing or validation here, unlike
        /// ProcDate.
        /// </summary>
        [Display(Name = "Date")]
        public string EviDate { get; set; }

        [Display(Name = "Propeller Make Model")]
        public string PMM { get; set; }

        [Display(Name = "Signed By")]
        public string signedBy { get; set; }


        [Display(Name = "Title")]
        public string Evititle { get; set; }
        [Display(Name = "Engine Make and Model")]
        public string EMM1 { get; set; }
        [Display(Name = "")]
        public string EMM2 { get; set; }
        [Display(Name = "")]
        public string EMM3 { get; set; }
        [Display(Name = "")]
        public string EMM4 { get; set; }

        public string Address { get; set; }
        public string Reference { get; set; }
        public DateTime? Date { get; set; }

        /// <summary>
        /// The two labels read as one phrase, for example "Number of Aircraft 3 of the total
        /// Aircraft 5"; both are ints, so they default to 0 and are treated as required on binding.
        /// </summary>
        [Display(Name = "Number of Aircraft")]
        public int NoAircraft { get; set; }
        [Display(Name = "of the total Aircraft")]
        public int TotalNoAircraft { get; set; }

        /// <summary>
        /// Keys without labels, held as strings with no format check.
        /// </summary>
        public string id_aircraft_org { get; set; }
        public string id_sop_type { get; set; }
    }
}
