/*
 * Holds the same fields as t_trx_lic_instrument_rating but without the t_trx_license reference, so
 * it carries only the string key to a license and no linked object. Each property reads and
 * overwrites its private field with no check.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_trx_lic_instrument_rating_technical
    {
        /// <summary>
        /// The key name matches the one in t_trx_lic_instrument_rating, but nothing here ties a
        /// record of this type to a record of that one.
        /// </summary>
        private string _id_trx_lic_instrument_rating;
        public string id_trx_lic_instrument_rating
        {
            get { return _id_trx_lic_instrument_rating; }
            set { _id_trx_lic_instrument_rating= value; }
        }
        /// <summary>
        /// The only link to a license; no object reference is held, so the license must be looked
        /// up by this value.
        /// </summary>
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
        private Nullable<System.DateTime> _checked_date;
        public Nullable<System.DateTime> checked_date
        {
            get { return _checked_date; }
            set { _checked_date= value; }
        }
        /// <summary>
        /// A null date compares false with any date, so a check such as expired_date &lt;
        /// DateTime.Today is false when no expiry is stored.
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
    }
}
