/*
 * Holds one mapping record that ties a license category, license type and SOP type to a controller
 * name and an action name. All properties are strings over private fields, and id_mapping is
 * annotated as the key. The six-argument constructor fills everything except id_applicant, which
 * stays null unless it is set separately.
 */
using System.Web;

namespace PELDAREN.ViewModels
{
    public class MstMappingSopViewModel
    {
        private string _idMapping;
        /// <summary>
        /// Key marks id_mapping as the identifier for annotation-aware tooling; it does not enforce
        /// uniqueness by itself.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public string id_mapping
        {
            get { return _idMapping; }
            set { _idMapping = value; }
        }
        private string _idApplicant;
        public string id_applicant
        {
            get { return _idApplicant; }
            set { _idApplicant = value; }
        }
        private string _licenseCategory;
        public string license_category
        {
            get { return _licenseCategory; }
            set { _licenseCategory = value; }
        }
        private string _sopType;
        public string sop_type
        {
            get { return _sopType; }
            set { _sopType = value; }
        }
        private string _licenseType;
        public string license_type
        {
            get { return _licenseType; }
            set { _licenseType = value; }
        }
        private string _controllerName;
        public string controller_name
        {
            get { return _controllerName; }
            set { _controllerName = value; }
        }
        private string _actionName;
        public string action_name
        {
            get { return _actionName; }
            set { _actionName = value; }
        }

        public MstMappingSopViewModel()
        {
        }
        /// <summary>
        /// The argument order is category, license type, SOP type, which differs from the order of
        /// the property declarations. Since all arguments are strings, a swap still compiles, so
        /// match arguments by position carefully. id_applicant is not a parameter and remains null.
        /// </summary>
        public MstMappingSopViewModel(string id, string l_cat, string l_type, string s_type, string ctrl_nm, string act_nm)
        {
            id_mapping = id;
            license_category = l_cat;
            license_type = l_type;
            sop_type = s_type;
            controller_name = ctrl_nm;
            action_name = act_nm;
        }
    }
}
