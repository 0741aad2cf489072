/*
 * Carries an SPPL registration form on top of TrxLicenseViewModel: the applicant, the SPL license
 * number and PPC rating, and lists of category ratings, type ratings, PPC records, medical
 * certificates and document upload slots. Category rating rows can be built through constructors
 * that assign a fresh GUID string as their key. Type rating rows have no constructor, so the
 * caller must set every id. Dates on both rating types display as day/month/year.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class SPPLRegisterFormViewModel : TrxLicenseViewModel
    {
        public MstApplicantViewModel Applicant { get; set; }

        [Display(Name = "SPL Lic. No")]
        public string spl_license_no { get; set; }
        [Display(Name = "PPC Ratting")]
        public string ppc_type_ratting { get; set; }
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel { get; set; }
        public List<TrxLicPpcViewModel> TrxLicPpcViewModel { get; set; }
        /// <summary>
        /// This is a list here, whereas the SPL form holds a single medical certificate.
        /// </summary>
        public List<TrxLicMedicalCertificateViewModel> TrxLicMedicalCertificateViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel { get; set; }
        /// <summary>
        /// Holds a separate license object in addition to the license fields this class inherits,
        /// so the two can carry different values.
        /// </summary>
        public TrxLicenseViewModel TrxLicenseViewModel { get; set; }
    }

    public class TrxLicAircraftCategoryRatingViewModel
    {
        public TrxLicAircraftCategoryRatingViewModel() { }

        /// <summary>
        /// Each call creates a new GUID string as the row key, so two rows built from the same
        /// rating still get different ids.
        /// </summary>
        public TrxLicAircraftCategoryRatingViewModel(string idTrxLicense, string idClassRating, string classRatingName)
        {
            id_trx_category_rating = Guid.NewGuid().ToString();
            class_ratting = classRatingName;
            id_trx_license = idTrxLicense;
            id_class_rating = idClassRating;
            
        }

        /// <summary>
        /// Works like the three-argument form but leaves id_trx_license null, for rows built before
        /// the owning license is known.
        /// </summary>
        public TrxLicAircraftCategoryRatingViewModel(string idClassRating, string classRatingName)
        {
            id_trx_category_rating = Guid.NewGuid().ToString();
            class_ratting = classRatingName;
            id_class_rating = idClassRating;
          
        }
        [Key]
        public string id_trx_category_rating { get; set; }

        public string id_trx_license { get; set; }
        [Display(Name = "Class Ratting")]
        public string id_class_rating { get; set; }
        [Display(Name = "Class Ratting")]
        public string class_ratting { get; set; }
        /// <summary>
        /// ApplyFormatInEditMode keeps the dd/MM/yyyy pattern in edit fields too, so the day comes
        /// before the month wherever a user enters or reads the date.
        /// </summary>
        [Display(Name = "Date Of Issue")]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> issued_date { get; set; }

        public Nullable<bool> is_history { get; set; }

        public Nullable<bool> is_active { get; set; }

        public string created_by { get; set; }

        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [DataType(DataType.DateTime)]
        public Nullable<System.DateTime> created_date { get; set; }

        public string updated_by { get; set; }

        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [DataType(DataType.DateTime)]
        public Nullable<System.DateTime> updated_date { get; set; }
        public string id_class_rating_value { get; set; }
    }
    
    public class TrxLicAircraftTypeRatingViewModel
    {
        /// <summary>
        /// No constructor generates this id, so it stays null until the caller sets it.
        /// </summary>
        public string id_trx_type_rating { get; set; }

        public string id_trx_license { get; set; }
        
        public string id_type_rating { get; set; }

        public string id_sop_type { get; set; }
        [Display(Name = "Rating")]
        public string type_rating_name { get; set; }

        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public Nullable<System.DateTime> issued_date { get; set; }

        public Nullable<bool> is_history { get; set; }

        public Nullable<bool> is_active { get; set; }

        public string created_by { get; set; }

        public Nullable<System.DateTime> created_date { get; set; }

        public string updated_by { get; set; }

        public Nullable<System.DateTime> updated_date { get; set; }
        public string work_experience { get; set; }
    }
}
