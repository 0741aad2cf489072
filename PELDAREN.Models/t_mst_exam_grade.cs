/*
 * Maps a score range from grade_min to grade_max onto a grade value and a pass flag. Either bound
 * may be null, and only the creator is recorded, not any update.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_mst_exam_grade
    {
        public string id_grade { get; set; }
        public Nullable<int> grade_min { get; set; }
        public Nullable<int> grade_max { get; set; }
        public string grade_value { get; set; }
        public Nullable<bool> is_pass { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
    }
}
