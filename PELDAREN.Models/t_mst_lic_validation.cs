/*
 * Describes one validation entry for a license, with a validation-type key, a position key, a
 * state of issue, pic and first-officer validation strings, a check-date window, and audit stamps.
 * It also holds references to a lookup entry, two other validation entries and the owning license.
 * All members are plain properties over private fields with no checks, so keys and references are
 * never synchronised by this class. The two self-references let one validation entry point to
 * others of the same type; their fields and properties are paired with shifted suffixes, described
 * below.
 */
using System;

namespace PELDAREN.Models
{
    public class t_mst_lic_validation
    {
        private string _id_mst_lic_validation;
        private string _id_mst_license;
        private string _id_validation_type;
        private string _id_position;
        private string _state_of_issue;
        /// <summary>
        /// Free strings with no format check. Either may be null or empty independently of the
        /// other.
        /// </summary>
        private string _pic_validation;
        private string _first_officer_validation;
        /// <summary>
        /// A nullable window with no order check, so until_check_date may come before
        /// from_check_date.
        /// </summary>
        private Nullable<System.DateTime> _from_check_date;
        private Nullable<System.DateTime> _until_check_date;
        private Nullable<bool> _is_active;
        private string _created_by;
        private Nullable<System.DateTime> _created_date;
        private string _updated_by;
        private Nullable<System.DateTime> _updated_date;
        /// <summary>
        /// A second type key, separate from id_validation_type. The two are stored independently
        /// and may differ.
        /// </summary>
        private string _id_lic_type_validation;
        /// <summary>
        /// A reference to a lookup entry. No key property in this class is tied to it, so setting
        /// it changes no string key.
        /// </summary>
        private t_mst_lookup _t_mst_lookup;
        /// <summary>
        /// The pairing is shifted: _t_mst_lic_validation backs t_mst_lic_validation1, and
        /// _t_mst_lic_validation1 backs t_mst_lic_validation2. Code that goes through the fields
        /// must match them by property, not by suffix.
        /// </summary>
        private t_mst_lic_validation _t_mst_lic_validation;
        private t_mst_lic_validation _t_mst_lic_validation1;
        private t_mst_license _t_mst_license;
    
        public string id_mst_lic_validation
        {
            get { return _id_mst_lic_validation; }
            set { _id_mst_lic_validation = value; }
        }
        public string id_mst_license
        {
            get { return _id_mst_license; }
            set { _id_mst_license = value; }
        }
        public string id_validation_type
        {
            get { return _id_validation_type; }
            set { _id_validation_type = value; }
        }
        public string id_position
        {
            get { return _id_position; }
            set { _id_position = value; }
        }
        public string state_of_issue
        {
            get { return _state_of_issue; }
            set { _state_of_issue = value; }
        }
        public string pic_validation
        {
            get { return _pic_validation; }
            set { _pic_validation = value; }
        }
        public string first_officer_validation
        {
            get { return _first_officer_validation; }
            set { _first_officer_validation = value; }
        }
        public Nullable<System.DateTime> from_check_date
        {
            get { return _from_check_date; }
            set { _from_check_date = value; }
        }
        public Nullable<System.DateTime> until_check_date
        {
            get { return _until_check_date; }
            set { _until_check_date = value; }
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
        public string id_lic_type_validation
        {
            get { return _id_lic_type_validation; }
            set { _id_lic_type_validation = value; }
        }
    
        public virtual t_mst_lookup t_mst_lookup
        {
            get { return _t_mst_lookup; }
            set { _t_mst_lookup = value; }
        }
        /// <summary>
        /// Returns and stores _t_mst_lic_validation. It may point to any validation instance,
        /// including this one, because nothing checks for that.
        /// </summary>
        public virtual t_mst_lic_validation t_mst_lic_validation1
        {
            get { return _t_mst_lic_validation; }
            set { _t_mst_lic_validation = value; }
        }
        /// <summary>
        /// Returns and stores _t_mst_lic_validation1. It is independent of t_mst_lic_validation1,
        /// so both may hold the same instance or both may be null.
        /// </summary>
        public virtual t_mst_lic_validation t_mst_lic_validation2
        {
            get { return _t_mst_lic_validation1; }
            set { _t_mst_lic_validation1 = value; }
        }
        /// <summary>
        /// Virtual navigation to the owning license. Assigning it does not update id_mst_license.
        /// </summary>
        public virtual t_mst_license t_mst_license
        {
            get { return _t_mst_license; }
            set { _t_mst_license = value; }
        }
    }
}
