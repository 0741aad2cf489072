/*
 * Stores one form mapping row: its id, id_hl_sop_type, form_activity_wf, the form's name and
 * title, controller and action strings, an active flag and created/updated audit fields. Every
 * property is a plain get/set over a private field with no annotations, so labels fall back to
 * property names and dates use default formatting. The controller and action strings are held
 * exactly as given.
 */
namespace PELDAREN.ViewModels
{
    public class MstMappingFormViewModel
    {
        #region variables
        private string _id_form;
        private string _id_hl_sop_type;
        private string _form_activity_wf;
        private string _form_name;
        private string _form_title;
        private string _form_controller;
        private string _form_action;
        /// <summary>
        /// Nullable, so a row with no stored flag reads null, which differs from false when tested
        /// with == true or == false.
        /// </summary>
        private bool? _is_active;
        private string _created_by;
        private System.DateTime? _created_date;
        private string _updated_by;
        private System.DateTime? _updated_date;
        #endregion

        #region properties
        public string id_form { get => _id_form; set => _id_form = value; }
        public string id_hl_sop_type { get => _id_hl_sop_type; set => _id_hl_sop_type = value; }
        public string form_activity_wf { get => _form_activity_wf; set => _form_activity_wf = value; }
        public string form_name { get => _form_name; set => _form_name = value; }
        public string form_title { get => _form_title; set => _form_title = value; }
        public string form_controller { get => _form_controller; set => _form_controller = value; }
        public string form_action { get => _form_action; set => _form_action = value; }
        public bool? is_active { get => _is_active; set => _is_active = value; }
        public string created_by { get => _created_by; set => _created_by = value; }
        public System.DateTime? created_date { get => _created_date; set => _created_date = value; }
        public string updated_by { get => _updated_by; set => _updated_by = value; }
        public System.DateTime? updated_date { get => _updated_date; set => _updated_date = value; }
        #endregion
    }
}
