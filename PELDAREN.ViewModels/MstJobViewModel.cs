/*
 * Carries a job's id, name, description, active flag and created/updated audit fields through
 * get/set properties over private fields. Display attributes give the labels for the first four,
 * and Key marks id_job as the identifier. The two-argument constructor fills only the id and name,
 * leaving the rest null.
 */
namespace PELDAREN.ViewModels
{
    public class MstJobViewModel
    {

        #region variables
        private string _id_job;
        private string _job_name;
        private string _description;

        /// <summary>
        /// Nullable bool, so an unset job reads as null rather than inactive.
        /// </summary>
        private bool? _is_active;
        private string _created_by;
        private System.DateTime? _created_date;
        private string _updated_by;
        private System.DateTime? _updated_date;


        #endregion

        #region properties
        [System.ComponentModel.DataAnnotations.Display(Name = "ID")]
        [System.ComponentModel.DataAnnotations.Key]
        public string id_job { get => _id_job; set => _id_job = value; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Job Name")]
        public string job_name { get => _job_name; set => _job_name = value; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Description")]
        public string description { get => _description; set => _description = value; }
        [System.ComponentModel.DataAnnotations.Display(Name = "Is Active")]
        public bool? is_active { get => _is_active; set => _is_active = value; }
        public string created_by { get => _created_by; set => _created_by = value; }

        public System.DateTime? created_date { get => _created_date; set => _created_date = value; }

        public string updated_by { get => _updated_by; set => _updated_by = value; }

        public System.DateTime? updated_date { get => _updated_date; set => _updated_date = value; }
        #endregion


        #region construction
        public MstJobViewModel(string vid, string vname)
        {
            id_job = vid;
            job_name = vname;
        }

        /// <summary>
        /// Kept explicitly because the two-argument constructor would otherwise remove the implicit
        /// parameterless one that object initializers and model binding use.
        /// </summary>
        public MstJobViewModel()
        {
        }
        #endregion


    }
}
