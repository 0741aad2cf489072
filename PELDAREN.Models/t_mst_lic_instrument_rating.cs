/*
 * Stores an instrument-rating check that is linked to a license and a simulator-type key. It is
 * made of plain properties over private fields and has no validation or derived values. Each
 * accessor only copies its value in or out. As a result, the license key string and the
 * t_mst_license reference can disagree unless callers set both.
 */
using System;

namespace PELDAREN.Models
{
    public class t_mst_lic_instrument_rating
    {
        private string _id_mst_lic_instrument_rating;
        private string _id_mst_license;
        private string _id_air_sim_type;
        /// <summary>
        /// checked_date and expired_date are independent nullable dates. No expiry is computed from
        /// the check date, and no order between the two is enforced.
        /// </summary>
        private Nullable<System.DateTime> _checked_date;
        private Nullable<System.DateTime> _expired_date;
        private Nullable<bool> _is_active;
        private string _created_by;
        private Nullable<System.DateTime> _created_date;
        private string _updated_by;
        private Nullable<System.DateTime> _updated_date;
        private t_mst_license _t_mst_license;

        public string id_mst_lic_instrument_rating
        {
            get { return _id_mst_lic_instrument_rating; }
            set { _id_mst_lic_instrument_rating = value; }
        }
        public string id_mst_license
        {
            get { return _id_mst_license; }
            set { _id_mst_license = value; }
        }
        /// <summary>
        /// Only a key string is kept here. This class holds no object reference for the simulator
        /// type.
        /// </summary>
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
        /// Virtual, so subclasses can override it. Null is accepted and returned unchanged, and
        /// setting this does not update id_mst_license.
        /// </summary>
        public virtual t_mst_license t_mst_license
        {
            get { return _t_mst_license; }
            set { _t_mst_license = value; }
        }
    }
}
