/*
 * Holds one TOEFL certificate entry for a license: a certificate number, an optional score, an
 * active flag and audit stamps. Every value lives in a private field behind a plain property that
 * stores input without checks. The license key and the license reference are set separately and
 * are not kept in step.
 */
using System;

namespace PELDAREN.Models
{
    public class t_mst_lic_toefl_certificate
    {
        private string _id_mst_lic_toefl;
        private string _id_mst_license;
        private string _toefl_certi_no;
        /// <summary>
        /// Null means no score was recorded. No range is enforced, so zero, negative or very large
        /// values are stored as given.
        /// </summary>
        private Nullable<int> _toefl_test_score;
        /// <summary>
        /// Can be true, false or null, and callers must decide how an unset flag counts.
        /// </summary>
        private Nullable<bool> _is_active;
        private string _created_by;
        private Nullable<System.DateTime> _created_date;
        private string _updated_by;
        private Nullable<System.DateTime> _updated_date;
        private t_mst_license _t_mst_license;

        public string id_mst_lic_toefl
        {
            get { return _id_mst_lic_toefl; }
            set { _id_mst_lic_toefl = value; }
        }
        public string id_mst_license
        {
            get { return _id_mst_license; }
            set { _id_mst_license = value; }
        }
        public string toefl_certi_no
        {
            get { return _toefl_certi_no; }
            set { _toefl_certi_no = value; }
        }
        public Nullable<int> toefl_test_score
        {
            get { return _toefl_test_score; }
            set { _toefl_test_score = value; }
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
        /// Virtual, so a derived class may override it. Setting it does not update id_mst_license.
        /// </summary>
        public virtual t_mst_license t_mst_license
        {
            get { return _t_mst_license; }
            set { _t_mst_license = value; }
        }
    }
}
