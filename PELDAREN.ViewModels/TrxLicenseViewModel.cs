/*
 * Base model for a license transaction, keyed by id_trx_license. It carries category, type and SOP
 * selections, pilot rating details, issue and expiry data, workflow status and audit fields. Three
 * sub-models are created when an instance is constructed. The eleven report lists stay null until
 * they are assigned.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PELDAREN.ViewModels
{
    public class TrxLicenseViewModel
    {
        /// <summary>
        /// The DataAnnotations Key attribute marks this as the identifier for tooling that reads
        /// it. The model never assigns a value itself.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public string id_trx_license { get; set; }
        public string id_mst_license { get; set; }

        [Display(Name = "License Category")]
        public string id_license_category { get; set; }

        [Display(Name = "License Type")]
        public string id_license_type { get; set; }

        [Display(Name = "SOP Type")]
        public string id_sop_type { get; set; }
        public string id_sop_type_value { get; set; }

        [Display(Name = "Applicant")]
        public string id_applicant { get; set; }

        [Display(Name = "Radio Telephone No.")]
        public string radio_phone_no { get; set; }

        /// <summary>
        /// Nullable, so "not entered" (null) is kept apart from zero hours.
        /// </summary>
        [Display(Name = "Total Flying Hours")]
        public int? total_flying_hours { get; set; }

        [Display(Name = "Aircraft Category Rating")]
        public string aircraft_category_rating { get; set; }

        /// <summary>
        /// This field and aircraft_type_rating share the label "Aircraft Type Rating", so both
        /// render with identical labels.
        /// </summary>
        [Display(Name = "Aircraft Type Rating")]
        public string type_rating_val { get; set; }

        [Display(Name = "Aircraft Type Rating")]
        public string aircraft_type_rating { get; set; }


        public string report_url { get; set; }

        [Display(Name = "License No.")]
        public string license_no { get; set; }

        [Display(Name = "Delivery Code")]
        public string delivery_code { get; set; }

        /// <summary>
        /// Shown as zero-padded day/month/four-digit year with the time dropped. Because
        /// ApplyFormatInEditMode is set, edit fields use the same format.
        /// </summary>
        [Display(Name = "Expired Date")]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? lic_expired_date { get; set; }

        /// <summary>
        /// Has no DisplayFormat, so it renders in the default culture format, unlike
        /// lic_expired_date.
        /// </summary>
        [Display(Name = "Lic Issued Date")]
        public DateTime? lic_issued_date { get; set; }

        [Display(Name = "Notes")]
        public string notes { get; set; }

        [Display(Name = "WF Status")]
        public string id_wf_status { get; set; }
        public string reg_no { get; set; }

        public string remarks_references { get; set; }

        public string endorsement_limitation { get; set; }

        /// <summary>
        /// Nullable, so each flag has three states: true, false, or unset (null).
        /// </summary>
        public bool? is_draft { get; set; }
        public bool? is_active { get; set; }
        /// <summary>
        /// These four audit fields are plain properties, and nothing here stamps them
        /// automatically.
        /// </summary>
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }

        [Display(Name = "Name")]
        public string accepted_by { get; set; }

        [Display(Name = "Id Card")]
        public string id_card_accepted { get; set; }
        public string id_license_category_name { get; set; }
        public string id_license_type_name { get; set; }
        public string sop_type_name { get; set; }
        public string sop_amendment_no { get; set; }
        public string sop_slug { get; set; }
        public string id_application_status { get; set; }
        public string user_role_id { get; set; }
        public string id_app_type { get; set; }
        public string id_license_last { get; set; }
        public string oss_ref_no { get; set; }
        public string issued_by { get; set; }
        public string issued_position { get; set; }
        /// <summary>
        /// Property initializers make this and the next two sub-models non-null right after
        /// construction, so views can read their members without a null check.
        /// </summary>
        public PartnershipsViewModel PartnershipsViewModel { get; set; } = new PartnershipsViewModel();
        public HeritageViewModel HeritageViewModel { get; set; } = new HeritageViewModel();
        public LoanViewModel LoanViewModel { get; set; } = new LoanViewModel();
        /// <summary>
        /// All eleven lists share the element type TrxLicenseReportViewModel. None is initialized,
        /// so each is null until assigned, and enumerating one first throws.
        /// </summary>
        public System.Collections.Generic.List<TrxLicenseReportViewModel> TrxLicenseVoucherViewModelList { get; set; }
        public System.Collections.Generic.List<TrxLicenseReportViewModel> TrxLicenseReintegrationDtlViewModelList { get; set; }
        public System.Collections.Generic.List<TrxLicenseReportViewModel> TrxLicensePartnershipsDtlViewModelList { get; set; }
        public System.Collections.Generic.List<TrxLicenseReportViewModel> TrxLicenseHolidayDtlViewModelList { get; set; }
        public System.Collections.Generic.List<TrxLicenseReportViewModel> TrxLicenseHeritageReportDtlViewModelList { get; set; }
        public System.Collections.Generic.List<TrxLicenseReportViewModel> TrxLicenseInserviceTrainingDtlViewModelList { get; set; }
        public System.Collections.Generic.List<TrxLicenseReportViewModel> TrxLicenseWcDtlViewModelList { get; set; }
        public System.Collections.Generic.List<TrxLicenseReportViewModel> TrxLicenseMaternityDtlViewModelList { get; set; }
        public System.Collections.Generic.List<TrxLicenseReportViewModel> TrxLicenseLoanReportDtlViewModelList { get; set; }
        public System.Collections.Generic.List<TrxLicenseReportViewModel> TrxLicenseOtherDtlViewModelList { get; set; }
        public System.Collections.Generic.List<TrxLicenseReportViewModel> TrxLicensePostDtlViewModelList { get; set; }
    }
}
