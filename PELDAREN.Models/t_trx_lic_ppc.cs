/*
 * Holds one record keyed to a license through id_trx_license, with a type rating given both as an
 * id and as text, a simulator type id, checked and expiry dates, and a ppc_pic string. Each
 * property reads and overwrites its private field unchecked. Besides the string keys it carries
 * two object references, t_mst_lookup and t_trx_license, and no code here keeps any key equal to
 * the matching reference's key.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_trx_lic_ppc
    {
        private string _id_trx_lic_ppc;
        public string id_trx_lic_ppc
        {
            get { return _id_trx_lic_ppc; }
            set { _id_trx_lic_ppc= value; }
        }
        private string _id_trx_license;
        public string id_trx_license
        {
            get { return _id_trx_license; }
            set { _id_trx_license= value; }
        }
        /// <summary>
        /// Stored apart from ppc_type_rating; changing one leaves the other as it was, so the two
        /// can disagree unless the caller updates both.
        /// </summary>
        private string _id_ppc_type_rating;
        public string id_ppc_type_rating
        {
            get { return _id_ppc_type_rating; }
            set { _id_ppc_type_rating= value; }
        }
        private string _ppc_type_rating;
        public string ppc_type_rating
        {
            get { return _ppc_type_rating; }
            set { _ppc_type_rating= value; }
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
        /// Not derived from checked_date and not checked against it; a null value makes any &lt; or
        /// &gt; comparison false.
        /// </summary>
        private Nullable<System.DateTime> _expired_date;
        public Nullable<System.DateTime> expired_date
        {
            get { return _expired_date; }
            set { _expired_date= value; }
        }
        /// <summary>
        /// Free string with no format check; null and empty are both accepted.
        /// </summary>
        private string _ppc_pic;
        public string ppc_pic
        {
            get { return _ppc_pic; }
            set { _ppc_pic= value; }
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
        /// <summary>
        /// Nothing in this class sets it from id_ppc_type_rating or any other field; it holds
        /// whatever object was last assigned.
        /// </summary>
        private t_mst_lookup _t_mst_lookup;
        public virtual t_mst_lookup t_mst_lookup
        {
            get { return _t_mst_lookup; }
            set { _t_mst_lookup = value; }
        }
        /// <summary>
        /// Reassigning this reference does not update id_trx_license.
        /// </summary>
        private t_trx_license _t_trx_license;
        public virtual t_trx_license t_trx_license
        {
            get { return _t_trx_license; }
            set { _t_trx_license = value; }
        }
    }
}
