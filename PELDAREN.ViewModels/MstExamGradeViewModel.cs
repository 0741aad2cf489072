/*
 * Describes one grade band: a nullable lower and upper score, the grade text, whether the band
 * counts as a pass, an active flag and audit fields. The class stores values as given and does not
 * relate grade_min to grade_max. Matching a score to a band is left to the code that reads these
 * values.
 */
namespace PELDAREN.ViewModels
{
    public class MstExamGradeViewModel
    {
        #region variables

        private string _id_grade;
        private int? _grade_min;
        private int? _grade_max;
        private string _grade_value;
        /// <summary>
        /// Nullable, so it has three states: true, false, or null when not set.
        /// </summary>
        private bool? _is_pass;
        private bool? _is_active;
        private string _created_by;
        private System.DateTime? _created_date;
        private string _updated_by;
        private System.DateTime? _updated_date;

        #endregion

        #region properties

        public string id_grade { get => _id_grade; set => _id_grade = value; }
        public int? grade_min { get => _grade_min; set => _grade_min = value; }
        public int? grade_max { get => _grade_max; set => _grade_max = value; }
        public string grade_value { get => _grade_value; set => _grade_value = value; }
        public bool? is_pass { get => _is_pass; set => _is_pass = value; }
        public bool? is_active { get => _is_active; set => _is_active = value; }
        public string created_by { get => _created_by; set => _created_by = value; }
        public System.DateTime? created_date { get => _created_date; set => _created_date = value; }
        public string updated_by { get => _updated_by; set => _updated_by = value; }
        public System.DateTime? updated_date { get => _updated_date; set => _updated_date = value; }

        #endregion

    }
}
