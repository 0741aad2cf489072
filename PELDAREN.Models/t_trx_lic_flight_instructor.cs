/*
 * Holds one record keyed to a license through id_trx_license, with a category code, a number and a
 * validity period, each stored in a private field that its property reads and overwrites without
 * checks. The record links to its license both by the string key and by the t_trx_license
 * reference, and the two are set independently.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_trx_lic_flight_instructor
    {
        private string _id_trx_lic_flight_instructor;
        public string id_trx_lic_flight_instructor
        {
            get { return _id_trx_lic_flight_instructor; }
            set { _id_trx_lic_flight_instructor= value; }
        }
        private string _id_trx_license;
        public string id_trx_license
        {
            get { return _id_trx_license; }
            set { _id_trx_license= value; }
        }
        private string _category_code;
        public string category_code
        {
            get { return _category_code; }
            set { _category_code= value; }
        }
        /// <summary>
        /// Kept as a string, so leading zeros or letters are stored exactly as given; no format or
        /// uniqueness is checked.
        /// </summary>
        private string _cfi_number;
        public string cfi_number
        {
            get { return _cfi_number; }
            set { _cfi_number= value; }
        }
        /// <summary>
        /// With valid_until_date this forms a period, but nothing here ensures the start comes
        /// before the end, and either end may be null.
        /// </summary>
        private Nullable<System.DateTime> _valid_from_date;
        public Nullable<System.DateTime> valid_from_date
        {
            get { return _valid_from_date; }
            set { _valid_from_date= value; }
        }
        private Nullable<System.DateTime> _valid_until_date;
        public Nullable<System.DateTime> valid_until_date
        {
            get { return _valid_until_date; }
            set { _valid_until_date= value; }
        }
        /// <summary>
        /// Null is distinct from false; GetValueOrDefault() reads null as false, while Value throws
        /// on null.
        /// </summary>
        private Nullable<bool> _is_history;
        public Nullable<bool> is_history
        {
            get { return _is_history; }
            set { _is_history= value; }
        }
        private Nullable<bool> _is_active;
        public Nullable<bool> is_active
        {
            get { return _is_active; }
            set { _is_active= value; }
        }
        private string _created_by;
        public string created_by
        {
            get { return _created_by; }
            set { _created_by= value; }
        }
        private Nullable<System.DateTime> _created_date;
        public Nullable<System.DateTime> created_date
        {
            get { return _created_date; }
            set { _created_date= value; }
        }
        private string _updated_by;
        public string updated_by
        {
            get { return _updated_by; }
            set { _updated_by= value; }
        }
        private Nullable<System.DateTime> _updated_date;
        public Nullable<System.DateTime> updated_date
        {
            get { return _updated_date; }
            set { _updated_date= value; }
        }
        /// <summary>
        /// Being virtual, a derived type may override it; reassigning it does not update
        /// id_trx_license.
        /// </summary>
        private t_trx_license _t_trx_license;
        public virtual t_trx_license t_trx_license
        {
            get { return _t_trx_license; }
            set { _t_trx_license = value; }
        }
    }
}
