/*
 * Holds one applicant's identity, personal, address, job and payment details as a flat set of
 * get/set properties. Each property reads and writes its own private backing field, with no checks
 * or conversion. Data annotations on most properties supply the labels, the key marker and the
 * date format that view helpers read when rendering the object. An empty constructor leaves every
 * string null and total_row at zero, while a ten-argument one fills only the listing columns. The
 * delivery-code and email models embed an instance of this class.
 */
namespace PELDAREN.ViewModels
{
    public class MstApplicantViewModel
    {
        #region variables
        /// <summary>
        /// Every backing field is private and reached only through its matching property, so logic
        /// added to a getter or setter reaches all callers.
        /// </summary>
        private string _id_applicant;
        private string _registration_no;
        private string _identity_type;
        private string _nik;
        private string _id_card;
        private string _full_name;
        private string _license_name;
        private string _job_id;
        private string _job_name;
        private string _place_of_birth;
        /// <summary>
        /// Nullable, so a missing birth date stays null instead of defaulting to DateTime.MinValue.
        /// </summary>
        private System.DateTime? _date_of_birth;
        private string _date_of_birth_text;
        private string _gender;
        private string _address;
        private string _address_rt;
        private string _address_rw;
        private string _district_name;
        private string _state_name;
        private string _subdist_name;
        private string _village_name;
        private string _nationality_name;
        private string _company_name;
        private string _height;
        private string _weight;
        private string _eye_color;
        private string _hair_color;
        private string _radio_telephone_number;
        private string _payment_status;
        private string _invoice_no;
        private string _expire_date;
        private string _form_url;
        private string _photo_file;
        /// <summary>
        /// Plain int, so it reads zero rather than null when never assigned; no other member here
        /// reads it.
        /// </summary>
        private int _total_row;

        #endregion

        #region properties
        /// <summary>
        /// Key marks id_applicant as the identifying property for tooling that reads
        /// DataAnnotations; it adds no uniqueness check at run time.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        [System.ComponentModel.DataAnnotations.Display(Name = "ID Applicant")]
        public string id_applicant { get => _id_applicant; set => _id_applicant = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Registration No.")]
        public string registration_no { get => _registration_no; set => _registration_no = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Identity Type")]
        public string identity_type { get => _identity_type; set => _identity_type = value; }

        /// <summary>
        /// Views label nik with the Display text here; the constructor's vemp_no argument goes to
        /// registration_no, not to nik.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Employee No.")]
        public string nik { get => _nik; set => _nik = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "ID Card")]
        public string id_card { get => _id_card; set => _id_card = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Full Name")]
        public string full_name { get => _full_name; set => _full_name = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "License Name")]
        public string license_name { get => _license_name; set => _license_name = value; }

        /// <summary>
        /// Without a Display attribute, label helpers fall back to the property name, so job_id,
        /// form_url, photo_file and total_row show their raw names when rendered with a label.
        /// </summary>
        public string job_id { get => _job_id; set => _job_id = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Job")]
        public string job_name { get => _job_name; set => _job_name = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Place Of Birth")]
        public string place_of_birth { get => _place_of_birth; set => _place_of_birth = value; }

        /// <summary>
        /// ApplyFormatInEditMode makes the format apply in edit fields as well as in display, so a
        /// birth date of 5 March 1990 renders as "05/03/1990". The time part is dropped, and null
        /// renders as an empty value.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Date Of Birth")]
        [System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public System.DateTime? date_of_birth { get => _date_of_birth; set => _date_of_birth = value; }
        /// <summary>
        /// A separate string with no link to date_of_birth: setting one never updates the other, so
        /// code that fills both must keep them in agreement.
        /// </summary>
        public string date_of_birth_text { get => _date_of_birth_text; set => _date_of_birth_text = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Gender")]
        public string gender { get => _gender; set => _gender = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Address")]
        public string address { get => _address; set => _address = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "RT")]
        public string address_rt { get => _address_rt; set => _address_rt = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "RW")]
        public string address_rw { get => _address_rw; set => _address_rw = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "District Name")]
        public string district_name { get => _district_name; set => _district_name = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "State Name")]
        public string state_name { get => _state_name; set => _state_name = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Subdistrict Name")]
        public string subdist_name { get => _subdist_name; set => _subdist_name = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Village Name")]
        public string village_name { get => _village_name; set => _village_name = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Nationality")]
        public string nationality_name { get => _nationality_name; set => _nationality_name = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Company")]
        public string company_name { get => _company_name; set => _company_name = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Height")]
        public string height { get => _height; set => _height = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Weight")]
        public string weight { get => _weight; set => _weight = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Eye Color")]
        public string eye_color { get => _eye_color; set => _eye_color = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Hair Color")]
        public string hair_color { get => _hair_color; set => _hair_color = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Radio Telephone No.")]
        public string radio_telephone_number { get => _radio_telephone_number; set => _radio_telephone_number = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Payment Status")]
        public string payment_status { get => _payment_status; set => _payment_status = value; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Invoice No")]
        public string invoice_no { get => _invoice_no; set => _invoice_no = value; }

        /// <summary>
        /// Held as a string, unlike date_of_birth, so no date annotation or parsing applies and it
        /// shows exactly as set.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Expire Date")]
        public string expire_date { get => _expire_date; set => _expire_date = value; }

        public string form_url { get => _form_url; set => _form_url = value; }
        public string photo_file { get => _photo_file; set => _photo_file = value; }
        public int total_row { get => _total_row; set => _total_row = value; }

        #endregion



        #region construction
        /// <summary>
        /// Declared explicitly because adding the ten-argument constructor removes the implicit
        /// parameterless one, which object initializers and model binding rely on.
        /// </summary>
        public MstApplicantViewModel()
        {

        }
        /// <summary>
        /// Fills ten listing fields in the order shown; all other properties stay null and
        /// total_row stays zero.
        /// </summary>
        public MstApplicantViewModel(string vid, string vemp_no, string vnik, string videntity_type, string vfull_name, string vjob_name, string vnational_name, string vpayment_status, string vinvoice_no, string vexpire_date)
        {
            id_applicant = vid;
            // vemp_no is stored in registration_no, while vnik goes to nik.
            registration_no = vemp_no;
            nik = vnik;
            identity_type = videntity_type;
            full_name = vfull_name;
            job_name = vjob_name;
            nationality_name = vnational_name;
            payment_status = vpayment_status;
            invoice_no = vinvoice_no;
            expire_date = vexpire_date;
        }
        #endregion

    }
}
