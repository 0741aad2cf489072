/*
 * Backs the initial certification form for an organization transaction: proposed startup date,
 * operation type, airline type and main base. It also carries the option lists a view needs to
 * render its choices and the associated airline type and aircraft type rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace PELDAREN.ViewModels
{
    public class TrxOrganizationInitialCerViewModel
    {
        public string id_trx_org_initial_cer { get; set; }
        public string id_trx_org { get; set; }
        /// <summary>
        /// ApplyFormatInEditMode makes edit fields use dd/MM/yyyy too, so an edit box shows day,
        /// month and year without the time.
        /// </summary>
        [Display(Name = "Proposed Startup Date")]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> porpose_startup_date { get; set; }
        [Display(Name = "Proposed Type of Operation")]
        public string porpose_type_operation { get; set; }
        [Display(Name = "Airlines Type")]
        public string id_airline_type { get; set; }
        [Display(Name = "Main Base")]
        public string main_base { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
        /// <summary>
        /// These hold the form's choices, and ListOfAirlinesType uses SelectListItem from
        /// System.Web.Mvc so it can feed a dropdown helper directly.
        /// </summary>
        public List<MstLookupViewModel> ListOfPorposeTypeOperation { get; set; }
        [Display(Name = "Airlines Type")]
        public IEnumerable<SelectListItem> ListOfAirlinesType { get; set; }

        //Table Association
        public List<TrxOrganizationAirlineTypeViewModel> ListOfTrxOrganizationAirlineType { get; set; }

        //Table Association
        [Display(Name = "Aircraft Type Model")]
        public List<TrxOrganizationAircraftTypeViewModel> ListOfTrxOrganizationAircraftType { get; set; }
    }
}
