/*
 * Records one proficiency check for a license, with a type-rating key and its text, a
 * simulator-type key, check and expiry dates, a ppc_pic string and audit stamps. Every member is a
 * plain property over a private field, with no validation and no computed values. Related values
 * are therefore stored side by side but never kept in step: the rating key and rating text, and
 * the license key and license reference, can each disagree unless the caller sets both.
 */
using System;

namespace PELDAREN.Models
{
    public class t_mst_lic_ppc
    {
        private string _id_mst_lic_ppc;
        private string _id_mst_license;
        /// <summary>
        /// The key and the text copy of the type rating are independent. Changing
        /// id_ppc_type_rating does not refresh ppc_type_rating.
        /// </summary>
        private string _id_ppc_type_rating;
        private string _ppc_type_rating;
        private string _id_air_sim_type;
        /// <summary>
        /// No expiry is derived from checked_date, and no order between the two dates is enforced.
        /// Either date may be null.
        /// </summary>
        private Nullable<System.DateTime> _checked_date;
        private Nullable<System.DateTime> _expired_date;
        /// <summary>
        /// A free string with no format or length check. Null and empty are both accepted.
        /// </summary>
        private string _ppc_pic;
        private Nullable<bool> _is_active;
        private string _created_by;
        private Nullable<System.DateTime> _created_date;
        private string _updated_by;
        private Nullable<System.DateTime> _updated_date;
        private t_mst_license _t_mst_license;

        public string id_mst_lic_ppc
        {
            get { return _id_mst_lic_ppc; }
            set { _id_mst_lic_ppc = value; }
        }
        public string id_mst_license
        {
            get { return _id_mst_license; }
            set { _id_mst_license = value; }
        }
        public string id_ppc_type_rating
        {
            get { return _id_ppc_type_rating; }
            set { _id_ppc_type_rating = value; }
        }
        public string ppc_type_rating
        {
            get { return _ppc_type_rating; }
            set { _ppc_type_rating = value; }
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
        public string ppc_pic
        {
            get { return _ppc_pic; }
            set { _ppc_pic = value; }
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
        /// Virtual, so a subclass may override it. It may be null while id_mst_license is set,
        /// because the two are stored separately.
        /// </summary>
        public virtual t_mst_license t_mst_license
        {
            get { return _t_mst_license; }
            set { _t_mst_license = value; }
        }
    }
}
