/*
 * Holds one record keyed to a license through id_trx_license, as public properties that each read
 * and overwrite a private field with no check or conversion. Nothing here keeps the fields
 * consistent: the string key and the t_trx_license reference are set separately, and no date order
 * or flag combination is enforced.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_trx_lic_familiarization_flight
    {
        private string _id_trx_familiarization_flight;
        public string id_trx_familiarization_flight
        {
            get { return _id_trx_familiarization_flight; }
            set { _id_trx_familiarization_flight= value; }
        }
        private string _id_trx_license;
        public string id_trx_license
        {
            get { return _id_trx_license; }
            set { _id_trx_license= value; }
        }
        private string _id_rating;
        public string id_rating
        {
            get { return _id_rating; }
            set { _id_rating= value; }
        }
        private string _group_type_rating;
        public string group_type_rating
        {
            get { return _group_type_rating; }
            set { _group_type_rating= value; }
        }
        /// <summary>
        /// Null means no date is stored; reading Value while it is null throws
        /// InvalidOperationException, so test HasValue first.
        /// </summary>
        private Nullable<System.DateTime> _recurrent_date;
        public Nullable<System.DateTime> recurrent_date
        {
            get { return _recurrent_date; }
            set { _recurrent_date= value; }
        }
        /// <summary>
        /// Not compared with recurrent_date, so an expired_date earlier than recurrent_date is
        /// stored as given.
        /// </summary>
        private Nullable<System.DateTime> _expired_date;
        public Nullable<System.DateTime> expired_date
        {
            get { return _expired_date; }
            set { _expired_date= value; }
        }
        /// <summary>
        /// Can be true, false or null; a test such as is_history == true treats null like false.
        /// </summary>
        private Nullable<bool> _is_history;
        public Nullable<bool> is_history
        {
            get { return _is_history; }
            set { _is_history= value; }
        }
        /// <summary>
        /// Independent of is_history: both flags, either one, or neither may be true at once.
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
        /// <summary>
        /// Setting this reference leaves id_trx_license unchanged, and setting id_trx_license
        /// leaves this reference unchanged, so callers must keep the two matching.
        /// </summary>
        private t_trx_license _t_trx_license;
        public virtual t_trx_license t_trx_license
        {
            get { return _t_trx_license; }
            set { _t_trx_license = value; }
        }
    }
}
