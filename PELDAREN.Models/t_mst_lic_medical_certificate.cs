/*
 * Carries one medical-certificate entry for a license: a certificate number, a validity window and
 * audit stamps. Each value sits in a private field behind a plain property. Nothing is validated
 * or derived, so an empty number, a null window, or an until_date earlier than from_date is stored
 * exactly as given.
 */
using System;

namespace PELDAREN.Models
{
    public class t_mst_lic_medical_certificate
    {
        /// <summary>
        /// The key property is id_trx_lic_med_certi, not a name that follows the class name, so
        /// code that looks up the key by property name must use this one.
        /// </summary>
        private string _id_trx_lic_med_certi;
        private string _id_mst_license;
        private string _med_certi_no;
        private Nullable<System.DateTime> _from_date;
        private Nullable<System.DateTime> _until_date;
        private Nullable<bool> _is_active;
        /// <summary>
        /// Creation and last-update stamps are plain fields, and nothing here fills them, so the
        /// code that writes a record must set both pairs itself.
        /// </summary>
        private string _created_by;
        private Nullable<System.DateTime> _created_date;
        private string _updated_by;
        private Nullable<System.DateTime> _updated_date;
        private t_mst_license _t_mst_license;
    
        public string id_trx_lic_med_certi
        {
            get { return _id_trx_lic_med_certi; }
            set { _id_trx_lic_med_certi = value; }
        }
        public string id_mst_license
        {
            get { return _id_mst_license; }
            set { _id_mst_license = value; }
        }
        public string med_certi_no
        {
            get { return _med_certi_no; }
            set { _med_certi_no = value; }
        }
        public Nullable<System.DateTime> from_date
        {
            get { return _from_date; }
            set { _from_date = value; }
        }
        public Nullable<System.DateTime> until_date
        {
            get { return _until_date; }
            set { _until_date = value; }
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
        /// Virtual navigation to the owning license. Assigning it leaves id_mst_license untouched,
        /// and the reverse is also true.
        /// </summary>
        public virtual t_mst_license t_mst_license
        {
            get { return _t_mst_license; }
            set { _t_mst_license = value; }
        }
    }
}
