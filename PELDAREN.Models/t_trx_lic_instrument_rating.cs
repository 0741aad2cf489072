/*
 * Holds one record keyed to a license through id_trx_license, with a type id, a checked date and
 * an expiry date, each property reading and overwriting its private field unchecked. The
 * t_trx_license reference and the id string are separate fields that callers must keep in step.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_trx_lic_instrument_rating
    {
        private string _id_trx_lic_instrument_rating;
        public string id_trx_lic_instrument_rating
        {
            get { return _id_trx_lic_instrument_rating; }
            set { _id_trx_lic_instrument_rating= value; }
        }
        private string _id_trx_license;
        public string id_trx_license
        {
            get { return _id_trx_license; }
            set { _id_trx_license= value; }
        }
        private string _id_air_sim_type;
        public string id_air_sim_type
        {
            get { return _id_air_sim_type; }
            set { _id_air_sim_type= value; }
        }
        /// <summary>
        /// Null means no date; expired_date is not derived from it, so both must be set by the
        /// caller.
        /// </summary>
        private Nullable<System.DateTime> _checked_date;
        public Nullable<System.DateTime> checked_date
        {
            get { return _checked_date; }
            set { _checked_date= value; }
        }
        /// <summary>
        /// Compared with a date such as DateTime.Today, a null expired_date gives false for both
        /// &lt; and &gt;, so such a test never counts a null as either expired or still valid.
        /// </summary>
        private Nullable<System.DateTime> _expired_date;
        public Nullable<System.DateTime> expired_date
        {
            get { return _expired_date; }
            set { _expired_date= value; }
        }
        private Nullable<bool> _is_history;
        public Nullable<bool> is_history
        {
            get { return _is_history; }
            set { _is_history= value; }
        }
        /// <summary>
        /// is_active.Value throws when null, whereas is_active == true is a null-safe test that
        /// treats null as inactive.
        /// </summary>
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
        private t_trx_license _t_trx_license;
        public virtual t_trx_license t_trx_license
        {
            get { return _t_trx_license; }
            set { _t_trx_license = value; }
        }
    }
}
