namespace PELDAREN.Models
{
    public class sp_select_home_applicant_list_3_Result
    {
        private string _id_applicant;
        private string _emp_no;
        private string _reg_no;
        private string _val_identity_type;
        private string _fullname;
        private string _job_name;
        private string _country_name;
        private string _payment_status;
        private string _invoice_number;
        private string _expired_dt;
        private string _id_sop_type;
        private string _license_name;
        private System.Nullable<int> _total_row;

        public string id_applicant
        {
            get
            {
                return this._id_applicant;
            }
            set
            {
                this._id_applicant = value;
            }
        }

        public string emp_no
        {
            get
            {
                return this._emp_no;
            }
            set
            {
                this._emp_no = value;
            }
        }

        public string reg_no
        {
            get
            {
                return this._reg_no;
            }
            set
            {
                this._reg_no = value;
            }
        }

        public string val_identity_type
        {
            get
            {
                return this._val_identity_type;
            }
            set
            {
                this._val_identity_type = value;
            }
        }

        public string fullname
        {
            get
            {
                return this._fullname;
            }
            set
            {
                this._fullname = value;
            }
        }

        public string job_name
        {
            get
            {
                return this._job_name;
            }
            set
            {
                this._job_name = value;
            }
        }

        public string country_name
        {
            get
            {
                return this._country_name;
            }
            set
            {
                this._country_name = value;
            }
        }

        public string payment_status
        {
            get
            {
                return this._payment_status;
            }
            set
            {
                this._payment_status = value;
            }
        }

        public string invoice_number
        {
            get
            {
                return this._invoice_number;
            }
            set
            {
                this._invoice_number = value;
            }
        }

        public string expired_dt
        {
            get
            {
                return this._expired_dt;
            }
            set
            {
                this._expired_dt = value;
            }
        }

        public string id_sop_type
        {
            get
            {
                return this._id_sop_type;
            }
            set
            {
                this._id_sop_type = value;
            }
        }

        public string license_name
        {
            get
            {
                return this._license_name;
            }
            set
            {
                this._license_name = value;
            }
        }

        public System.Nullable<int> total_row
        {
            get
            {
                return this._total_row;
            }
            set
            {
                this._total_row = value;
            }
        }
    }

    public class sp_select_home_applicant_list_Result
    {
        private string _id_applicant;
        private string _emp_no;
        private string _val_identity_type;
        private string _fullname;
        private string _job_name;
        private string _country_name;
        private string _payment_status;
        private string _invoice_number;
        private string _expired_dt;
        private string _id_sop_type;
        private string _license_name;
        private string _reg_no;

        public string id_applicant
        {
            get
            {
                return this._id_applicant;
            }
            set
            {
                this._id_applicant = value;
            }
        }

        public string emp_no
        {
            get
            {
                return this._emp_no;
            }
            set
            {
                this._emp_no = value;
            }
        }

        public string val_identity_type
        {
            get
            {
                return this._val_identity_type;
            }
            set
            {
                this._val_identity_type = value;
            }
        }

        public string fullname
        {
            get
            {
                return this._fullname;
            }
            set
            {
                this._fullname = value;
            }
        }

        public string job_name
        {
            get
            {
                return this._job_name;
            }
            set
            {
                this._job_name = value;
            }
        }

        public string country_name
        {
            get
            {
                return this._country_name;
            }
            set
            {
                this._country_name = value;
            }
        }

        public string payment_status
        {
            get
            {
                return this._payment_status;
            }
            set
            {
                this._payment_status = value;
            }
        }

        public string invoice_number
        {
            get
            {
                return this._invoice_number;
            }
            set
            {
                this._invoice_number = value;
            }
        }

        public string expired_dt
        {
            get
            {
                return this._expired_dt;
            }
            set
            {
                this._expired_dt = value;
            }
        }

        public string id_sop_type
        {
            get
            {
                return this._id_sop_type;
            }
            set
            {
                this._id_sop_type = value;
            }
        }

        public string license_name
        {
            get
            {
                return this._license_name;
            }
            set
            {
                this._license_name = value;
            }
        }

        public string reg_no
        {
            get
            {
                return this._reg_no;
            }
            set
            {
                this._reg_no = value;
            }
        }
    }

    public class sp_select_license_no_by_license_type_Result
    {
        private string _license_no;

        public string license_no
        {
            get
            {
                return this._license_no;
            }
            set
            {
                this._license_no = value;
            }
        }
    }

    public class sp_select_log_list_Result
    {
        private string _UserName;
        private string _FullName;
        private string _Title;
        private string _LicenseType;
        private string _LogMessage;
        private string _DateStatus;
        private string _OrgName;
        private System.Nullable<System.DateTime> _CreatedDate;

        public string UserName
        {
            get
            {
                return this._UserName;
            }
            set
            {
                this._UserName = value;
            }
        }

        public string FullName
        {
            get
            {
                return this._FullName;
            }
            set
            {
                this._FullName = value;
            }
        }

        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                this._Title = value;
            }
        }

        public string LicenseType
        {
            get
            {
                return this._LicenseType;
            }
            set
            {
                this._LicenseType = value;
            }
        }

        public string LogMessage
        {
            get
            {
                return this._LogMessage;
            }
            set
            {
                this._LogMessage = value;
            }
        }

        public string DateStatus
        {
            get
            {
                return this._DateStatus;
            }
            set
            {
                this._DateStatus = value;
            }
        }

        public string OrgName
        {
            get
            {
                return this._OrgName;
            }
            set
            {
                this._OrgName = value;
            }
        }

        public System.Nullable<System.DateTime> CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                this._CreatedDate = value;
            }
        }
    }

    public class sp_select_new_applicant_list_Result
    {
        private string _id_applicant;
        private string _reg_no;
        private string _nik;
        private string _identity_type;
        private string _full_name;
        private string _job;
        private string _nationality;
        private string _payment_status;
        private string _invoice_number;
        private string _expired_dt;

        public string id_applicant
        {
            get
            {
                return this._id_applicant;
            }
            set
            {
                this._id_applicant = value;
            }
        }

        public string reg_no
        {
            get
            {
                return this._reg_no;
            }
            set
            {
                this._reg_no = value;
            }
        }

        public string nik
        {
            get
            {
                return this._nik;
            }
            set
            {
                this._nik = value;
            }
        }

        public string identity_type
        {
            get
            {
                return this._identity_type;
            }
            set
            {
                this._identity_type = value;
            }
        }

        public string full_name
        {
            get
            {
                return this._full_name;
            }
            set
            {
                this._full_name = value;
            }
        }

        public string job
        {
            get
            {
                return this._job;
            }
            set
            {
                this._job = value;
            }
        }

        public string nationality
        {
            get
            {
                return this._nationality;
            }
            set
            {
                this._nationality = value;
            }
        }

        public string payment_status
        {
            get
            {
                return this._payment_status;
            }
            set
            {
                this._payment_status = value;
            }
        }

        public string invoice_number
        {
            get
            {
                return this._invoice_number;
            }
            set
            {
                this._invoice_number = value;
            }
        }

        public string expired_dt
        {
            get
            {
                return this._expired_dt;
            }
            set
            {
                this._expired_dt = value;
            }
        }
    }

    public class sp_t_mst_parameter_get_Result
    {
        private string _id_parameter;
        private string _param_value;
        private string _param_description;
        private System.Nullable<bool> _is_active;
        private string _created_by;
        private System.Nullable<System.DateTime> _created_date;
        private string _updated_by;
        private System.Nullable<System.DateTime> _updated_date;

        public string id_parameter
        {
            get
            {
                return this._id_parameter;
            }
            set
            {
                this._id_parameter = value;
            }
        }

        public string param_value
        {
            get
            {
                return this._param_value;
            }
            set
            {
                this._param_value = value;
            }
        }

        public string param_description
        {
            get
            {
                return this._param_description;
            }
            set
            {
                this._param_description = value;
            }
        }

        public System.Nullable<bool> is_active
        {
            get
            {
                return this._is_active;
            }
            set
            {
                this._is_active = value;
            }
        }

        public string created_by
        {
            get
            {
                return this._created_by;
            }
            set
            {
                this._created_by = value;
            }
        }

        public System.Nullable<System.DateTime> created_date
        {
            get
            {
                return this._created_date;
            }
            set
            {
                this._created_date = value;
            }
        }

        public string updated_by
        {
            get
            {
                return this._updated_by;
            }
            set
            {
                this._updated_by = value;
            }
        }

        public System.Nullable<System.DateTime> updated_date
        {
            get
            {
                return this._updated_date;
            }
            set
            {
                this._updated_date = value;
            }
        }
    }

    public class sp_wf_select_exam_by_status_for_user_internal_Result
    {
        private string _id_trx_license;
        private string _reg_no;
        private string _emp_no;
        private string _applicant_nik;
        private string _id_sop_type;
        private string _org_name;
        private string _lookup_value;
        private string _val_identity_type;
        private string _identity_number;
        private string _fullname;
        private string _job_name;
        private string _country_name;
        private string _payment_status;
        private string _invoice_number;
        private System.Nullable<System.DateTime> _lic_expired_date;
        private string _id_wf_status;
        private System.Nullable<bool> _is_passed;
        private string _form_link;
        private System.Nullable<System.DateTime> _created_date;
        private string _sn;

        public string id_trx_license
        {
            get
            {
                return this._id_trx_license;
            }
            set
            {
                this._id_trx_license = value;
            }
        }

        public string reg_no
        {
            get
            {
                return this._reg_no;
            }
            set
            {
                this._reg_no = value;
            }
        }

        public string emp_no
        {
            get
            {
                return this._emp_no;
            }
            set
            {
                this._emp_no = value;
            }
        }

        public string applicant_nik
        {
            get
            {
                return this._applicant_nik;
            }
            set
            {
                this._applicant_nik = value;
            }
        }

        public string id_sop_type
        {
            get
            {
                return this._id_sop_type;
            }
            set
            {
                this._id_sop_type = value;
            }
        }

        public string org_name
        {
            get
            {
                return this._org_name;
            }
            set
            {
                this._org_name = value;
            }
        }

        public string lookup_value
        {
            get
            {
                return this._lookup_value;
            }
            set
            {
                this._lookup_value = value;
            }
        }

        public string val_identity_type
        {
            get
            {
                return this._val_identity_type;
            }
            set
            {
                this._val_identity_type = value;
            }
        }

        public string identity_number
        {
            get
            {
                return this._identity_number;
            }
            set
            {
                this._identity_number = value;
            }
        }

        public string fullname
        {
            get
            {
                return this._fullname;
            }
            set
            {
                this._fullname = value;
            }
        }

        public string job_name
        {
            get
            {
                return this._job_name;
            }
            set
            {
                this._job_name = value;
            }
        }

        public string country_name
        {
            get
            {
                return this._country_name;
            }
            set
            {
                this._country_name = value;
            }
        }

        public string payment_status
        {
            get
            {
                return this._payment_status;
            }
            set
            {
                this._payment_status = value;
            }
        }

        public string invoice_number
        {
            get
            {
                return this._invoice_number;
            }
            set
            {
                this._invoice_number = value;
            }
        }

        public System.Nullable<System.DateTime> lic_expired_date
        {
            get
            {
                return this._lic_expired_date;
            }
            set
            {
                this._lic_expired_date = value;
            }
        }

        public string id_wf_status
        {
            get
            {
                return this._id_wf_status;
            }
            set
            {
                this._id_wf_status = value;
            }
        }

        public System.Nullable<bool> is_passed
        {
            get
            {
                return this._is_passed;
            }
            set
            {
                this._is_passed = value;
            }
        }

        public string form_link
        {
            get
            {
                return this._form_link;
            }
            set
            {
                this._form_link = value;
            }
        }

        public System.Nullable<System.DateTime> created_date
        {
            get
            {
                return this._created_date;
            }
            set
            {
                this._created_date = value;
            }
        }

        public string sn
        {
            get
            {
                return this._sn;
            }
            set
            {
                this._sn = value;
            }
        }
    }

    public class sp_wf_select_exam_operation_by_status_for_user_internal_Result
    {
        private string _id_trx_license;
        private string _reg_no;
        private string _emp_no;
        private string _applicant_nik;
        private string _id_sop_type;
        private string _org_name;
        private string _lookup_value;
        private string _val_identity_type;
        private string _identity_number;
        private string _fullname;
        private string _job_name;
        private string _country_name;
        private string _payment_status;
        private string _invoice_number;
        private System.Nullable<System.DateTime> _lic_expired_date;
        private string _id_wf_status;
        private string _form_link;
        private System.Nullable<System.DateTime> _created_date;
        private string _sn;

        public string id_trx_license
        {
            get
            {
                return this._id_trx_license;
            }
            set
            {
                this._id_trx_license = value;
            }
        }

        public string reg_no
        {
            get
            {
                return this._reg_no;
            }
            set
            {
                this._reg_no = value;
            }
        }

        public string emp_no
        {
            get
            {
                return this._emp_no;
            }
            set
            {
                this._emp_no = value;
            }
        }

        public string applicant_nik
        {
            get
            {
                return this._applicant_nik;
            }
            set
            {
                this._applicant_nik = value;
            }
        }

        public string id_sop_type
        {
            get
            {
                return this._id_sop_type;
            }
            set
            {
                this._id_sop_type = value;
            }
        }

        public string org_name
        {
            get
            {
                return this._org_name;
            }
            set
            {
                this._org_name = value;
            }
        }

        public string lookup_value
        {
            get
            {
                return this._lookup_value;
            }
            set
            {
                this._lookup_value = value;
            }
        }

        public string val_identity_type
        {
            get
            {
                return this._val_identity_type;
            }
            set
            {
                this._val_identity_type = value;
            }
        }

        public string identity_number
        {
            get
            {
                return this._identity_number;
            }
            set
            {
                this._identity_number = value;
            }
        }

        public string fullname
        {
            get
            {
                return this._fullname;
            }
            set
            {
                this._fullname = value;
            }
        }

        public string job_name
        {
            get
            {
                return this._job_name;
            }
            set
            {
                this._job_name = value;
            }
        }

        public string country_name
        {
            get
            {
                return this._country_name;
            }
            set
            {
                this._country_name = value;
            }
        }

        public string payment_status
        {
            get
            {
                return this._payment_status;
            }
            set
            {
                this._payment_status = value;
            }
        }

        public string invoice_number
        {
            get
            {
                return this._invoice_number;
            }
            set
            {
                this._invoice_number = value;
            }
        }

        public System.Nullable<System.DateTime> lic_expired_date
        {
            get
            {
                return this._lic_expired_date;
            }
            set
            {
                this._lic_expired_date = value;
            }
        }

        public string id_wf_status
        {
            get
            {
                return this._id_wf_status;
            }
            set
            {
                this._id_wf_status = value;
            }
        }

        public string form_link
        {
            get
            {
                return this._form_link;
            }
            set
            {
                this._form_link = value;
            }
        }

        public System.Nullable<System.DateTime> created_date
        {
            get
            {
                return this._created_date;
            }
            set
            {
                this._created_date = value;
            }
        }

        public string sn
        {
            get
            {
                return this._sn;
            }
            set
            {
                this._sn = value;
            }
        }
    }

    public class sp_wf_select_trx_aircraft_for_user_external_Result
    {
        private string _id_trx_aircraft;
        private string _aircraft_registration_number;
        private string _org_name;
        private string _sop_name;
        private System.Nullable<System.DateTime> _created_date;
        private string _form_link;

        public string id_trx_aircraft
        {
            get
            {
                return this._id_trx_aircraft;
            }
            set
            {
                this._id_trx_aircraft = value;
            }
        }

        public string aircraft_registration_number
        {
            get
            {
                return this._aircraft_registration_number;
            }
            set
            {
                this._aircraft_registration_number = value;
            }
        }

        public string org_name
        {
            get
            {
                return this._org_name;
            }
            set
            {
                this._org_name = value;
            }
        }

        public string sop_name
        {
            get
            {
                return this._sop_name;
            }
            set
            {
                this._sop_name = value;
            }
        }

        public System.Nullable<System.DateTime> created_date
        {
            get
            {
                return this._created_date;
            }
            set
            {
                this._created_date = value;
            }
        }

        public string form_link
        {
            get
            {
                return this._form_link;
            }
            set
            {
                this._form_link = value;
            }
        }
    }

    public class sp_wf_select_trx_group_exam_upload_scan_Result
    {
        private string _id_group_exam;
        private string _group_name;
        private System.Nullable<bool> _is_finish;
        private System.Nullable<System.DateTime> _created_date;
        private System.Nullable<int> _total;

        public string id_group_exam
        {
            get
            {
                return this._id_group_exam;
            }
            set
            {
                this._id_group_exam = value;
            }
        }

        public string group_name
        {
            get
            {
                return this._group_name;
            }
            set
            {
                this._group_name = value;
            }
        }

        public System.Nullable<bool> is_finish
        {
            get
            {
                return this._is_finish;
            }
            set
            {
                this._is_finish = value;
            }
        }

        public System.Nullable<System.DateTime> created_date
        {
            get
            {
                return this._created_date;
            }
            set
            {
                this._created_date = value;
            }
        }

        public System.Nullable<int> total
        {
            get
            {
                return this._total;
            }
            set
            {
                this._total = value;
            }
        }
    }
}
