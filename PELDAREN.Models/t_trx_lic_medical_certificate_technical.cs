/*
 * Mirrors t_trx_lic_medical_certificate field for field but has no t_trx_license reference, so it
 * links to a license only through the id_trx_license string. Each property reads and overwrites
 * its private field without checks.
 */
namespace PELDAREN.Models
{
    using System;
    
    public class t_trx_lic_medical_certificate_technical
    {
        /// <summary>
        /// Same key name as in t_trx_lic_medical_certificate, but nothing in this class relates the
        /// two records.
        /// </summary>
        private string _id_trx_lic_med_certi;
        public string id_trx_lic_med_certi
        {
            get { return _id_trx_lic_med_certi; }
            set { _id_trx_lic_med_certi= value; }
        }
        private string _id_trx_license;
        public string id_trx_license
        {
            get { return _id_trx_license; }
            set { _id_trx_license= value; }
        }
        private string _med_certi_no;
        public string med_certi_no
        {
            get { return _med_certi_no; }
            set { _med_certi_no= value; }
        }
        private Nullable<System.DateTime> _from_date;
        public Nullable<System.DateTime> from_date
        {
            get { return _from_date; }
            set { _from_date= value; }
        }
        /// <summary>
        /// Nullable like from_date; code reading either should test HasValue before Value, which
        /// throws on null.
        /// </summary>
        private Nullable<System.DateTime> _until_date;
        public Nullable<System.DateTime> until_date
        {
            get { return _until_date; }
            set { _until_date= value; }
        }
        /// <summary>
        /// is_history and is_active are stored separately with no rule between them, and each may
        /// be null.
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
        /// <summary>
        /// The audit pairs created_by/created_date and updated_by/updated_date are not filled in
        /// automatically here; whoever saves the record must set them.
        /// </summary>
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
