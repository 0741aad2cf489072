/*
 * Keeps one recurrent type-of-aircraft check for a license, with a rating key and its text, a
 * simulator-type key, check and expiry dates, and audit stamps. Each member is a private field
 * behind a get/set property that stores values without checks. No value is derived from another,
 * so the rating key and rating text, like the license key and license reference, must be kept
 * consistent by whoever assigns them.
 */
using System;

namespace PELDAREN.Models
{
    public class t_mst_lic_recurrent_type_of_aircraft
    {
        /// <summary>
        /// The key property is id_mst_recurrent_type, not a name built from the full class name, so
        /// lookups by key name must use this spelling.
        /// </summary>
        private string _id_mst_recurrent_type;
        private string _id_mst_license;
        /// <summary>
        /// id_rating and rating are set separately. Updating one does not change the other.
        /// </summary>
        private string _id_rating;
        private string _rating;
        private string _id_air_sim_type;
        /// <summary>
        /// Both dates are nullable and unrelated in code: nothing checks that expired_date falls
        /// after checked_date.
        /// </summary>
        private Nullable<System.DateTime> _checked_date;
        private Nullable<System.DateTime> _expired_date;
        private Nullable<bool> _is_active;
        private string _created_by;
        private Nullable<System.DateTime> _created_date;
        private string _updated_by;
        private Nullable<System.DateTime> _updated_date;
        private t_mst_license _t_mst_license;
    
        public string id_mst_recurrent_type
        {
            get { return _id_mst_recurrent_type; }
            set { _id_mst_recurrent_type = value; }
        }
        public string id_mst_license
        {
            get { return _id_mst_license; }
            set { _id_mst_license = value; }
        }
        public string id_rating
        {
            get { return _id_rating; }
            set { _id_rating = value; }
        }
        public string rating
        {
            get { return _rating; }
            set { _rating = value; }
        }
        public string id_air_sim_type
        {
            get { return _id_air_sim_type; }
            set { _id_air_sim_type = value; }
        }
        public Nullable<System.DateTime> checked_date
        {
            get { return _checked_date; }
            set { _checked_date = value; }
        }
        public Nullable<System.DateTime> expired_date
        {
            get { return _expired_date; }
            set { _expired_date = value; }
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
        /// Virtual navigation to the owning license. It is held as given, may be null, and does not
        /// drive id_mst_license.
        /// </summary>
        public virtual t_mst_license t_mst_license
        {
            get { return _t_mst_license; }
            set { _t_mst_license = value; }
        }
    }
}
