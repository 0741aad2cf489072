/*
 * Holds one flight-instructor entry that belongs to a license, with an instructor number, a
 * category code, a validity window and audit stamps. Each private field backs exactly one public
 * property, and every getter returns its field while every setter stores the value with no checks.
 * So nulls, empty strings and any pair of dates are kept as given. The id_mst_license key and the
 * t_mst_license reference are set separately, and nothing here keeps them matching, so a caller
 * that changes one must change the other itself.
 */
using System;

namespace PELDAREN.Models
{
    public class t_mst_lic_flight_instructor
    {
        private string _id_mst_lic_flight_instructor;
        private string _id_mst_license;
        private string _category_code;
        private string _cfi_number;
        /// <summary>
        /// Null means no date was given. Nothing checks that valid_from_date comes before
        /// valid_until_date.
        /// </summary>
        private Nullable<System.DateTime> _valid_from_date;
        private Nullable<System.DateTime> _valid_until_date;
        /// <summary>
        /// Can be true, false or null when unset, so code that filters on active entries must
        /// decide how to treat null.
        /// </summary>
        private Nullable<bool> _is_active;
        private string _created_by;
        private Nullable<System.DateTime> _created_date;
        private string _updated_by;
        private Nullable<System.DateTime> _updated_date;
        private t_mst_license _t_mst_license;
    
        public string id_mst_lic_flight_instructor
        {
            get { return _id_mst_lic_flight_instructor; }
            set { _id_mst_lic_flight_instructor = value; }
        }
        public string id_mst_license
        {
            get { return _id_mst_license; }
            set { _id_mst_license = value; }
        }
        public string category_code
        {
            get { return _category_code; }
            set { _category_code = value; }
        }
        public string cfi_number
        {
            get { return _cfi_number; }
            set { _cfi_number = value; }
        }
        public Nullable<System.DateTime> valid_from_date
        {
            get { return _valid_from_date; }
            set { _valid_from_date = value; }
        }
        public Nullable<System.DateTime> valid_until_date
        {
            get { return _valid_until_date; }
            set { _valid_until_date = value; }
        }
        public Nullable<bool> is_active
        {
            get { return _is_active; }
            set { _is_active = value; }
        }
        public string created_by
        {
            get { return _created_by; }
            set { _created_by = value; }
        }
        public Nullable<System.DateTime> created_date
        {
            get { return _created_date; }
            set { _created_date = value; }
        }
        public string updated_by
        {
            get { return _updated_by; }
            set { _updated_by = value; }
        }
        public Nullable<System.DateTime> updated_date
        {
            get { return _updated_date; }
            set { _updated_date = value; }
        }
        /// <summary>
        /// Virtual, so a derived class may override these accessors. The referenced license is
        /// stored as given and can be null even when id_mst_license holds a value.
        /// </summary>
        public virtual t_mst_license t_mst_license
        {
            get { return _t_mst_license; }
            set { _t_mst_license = value; }
        }
    }
}
