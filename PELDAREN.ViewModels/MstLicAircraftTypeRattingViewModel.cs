/*
 * Links a license record to a type rating through three id strings, and keeps the rating's name,
 * issue date, active flag and audit fields. The three date properties share the same annotations,
 * so views show them as day/month/year both when displaying and when editing. No logic runs in the
 * accessors; every value is stored as given.
 */
namespace PELDAREN.ViewModels
{
    public class MstLicAircraftTypeRattingViewModel
    {
        #region variables
        private string _id_mst_type_rating;
        private string _id_mst_license;
        private string _id_type_rating;
        private string _type_rating_name;
        private System.DateTime? _issued_date;
        private bool? _is_active;
        private string _created_by;
        private System.DateTime? _created_date;
        private string _updated_by;
        private System.DateTime? _updated_date;


        #endregion

        #region properties
        public string id_mst_type_rating { get => _id_mst_type_rating; set => _id_mst_type_rating = value; }
        public string id_mst_license { get => _id_mst_license; set => _id_mst_license = value; }
        public string id_type_rating { get => _id_type_rating; set => _id_type_rating = value; }
        public string type_rating_name { get => _type_rating_name; set => _type_rating_name = value; }


        /// <summary>
        /// DataType says DateTime but the format string has no time part, so an issue date of 9
        /// November 2021 14:30 renders as "09/11/2021" with the time hidden. A null date renders
        /// empty.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
        [System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public System.DateTime? issued_date { get => _issued_date; set => _issued_date = value; }
        public bool? is_active { get => _is_active; set => _is_active = value; }

        public string created_by { get => _created_by; set => _created_by = value; }

        /// <summary>
        /// created_date and updated_date use the same format, so their time of day is likewise
        /// hidden in views.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
        [System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public System.DateTime? created_date { get => _created_date; set => _created_date = value; }

        public string updated_by { get => _updated_by; set => _updated_by = value; }
        [System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
        [System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public System.DateTime? updated_date { get => _updated_date; set => _updated_date = value; }
        #endregion
    }
}
