/*
 * Records one basic training entry under a license, with a training type id, school name and
 * place, duration, year and result, a nullable active flag, audit fields, and references to the
 * license and a lookup row.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_lic_exam_basic_training
    {
        public string id_mst_exam_basic_training { get; set; }
        public string id_mst_license { get; set; }
        public string id_type_basic_training { get; set; }
        public string name_of_school { get; set; }
        public string place_of_school { get; set; }
        /// <summary>
        /// Duration, year and result are all free strings, so nothing here checks that they hold
        /// numbers or a real year.
        /// </summary>
        public string duration_training { get; set; }
        public string year_training { get; set; }
        public string result_training { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_mst_license t_mst_license { get; set; }
        public virtual t_mst_lookup t_mst_lookup { get; set; }
    }
}
