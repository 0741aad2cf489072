/*
 * Describes a job by id, name and description, with a nullable active flag, audit fields and a
 * collection of applicant records. t_mst_job_access rows carry an id_job field of the same name.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_mst_job
    {
        /// <summary>
        /// Starts the applicant collection as an empty HashSet, so a new job never holds null
        /// there.
        /// </summary>
        public t_mst_job()
        {
            this.t_mst_applicant = new HashSet<t_mst_applicant>();
        }
    
        public string id_job { get; set; }
        public string job_name { get; set; }
        public string description { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual ICollection<t_mst_applicant> t_mst_applicant { get; set; }
    }
}
