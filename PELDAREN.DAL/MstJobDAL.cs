using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Reads the jobs (positions) applicants can hold, all of them or those an organisation type
    /// offers (t_mst_mapping_org_type_job). Only active rows, in name order.
    /// </summary>
    public class MstJobDAL
    {
        public static List<MstJobViewModel> GetAllJob()
        {
            using (DbEntities db = new DbEntities())
            {
                return db.t_mst_job.Where(a => a.is_active == true).OrderBy(a => a.job_name)
                    .Select(a => new MstJobViewModel { id_job = a.id_job, job_name = a.job_name, description = a.description, is_active = a.is_active })
                    .ToList();
            }
        }

        /// <summary>
        /// The jobs in the lookup shape (id_lookup = id_job, lookup_value = job_name).
        /// </summary>
        public static List<MstLookupViewModel> GetAllData()
        {
            return GetAllJob().Select(a => new MstLookupViewModel(a.id_job, a.job_name)).ToList();
        }

        public static List<MstJobViewModel> GetAllJobByOrgType(string id_org_type)
        {
            using (DbEntities db = new DbEntities())
            {
                return (from j in db.t_mst_job
                        join m in db.t_mst_mapping_org_type_job on j.id_job equals m.id_job
                        where m.id_org_type == id_org_type && m.is_active == true && j.is_active == true
                        orderby j.job_name
                        select new MstJobViewModel { id_job = j.id_job, job_name = j.job_name, description = j.description, is_active = j.is_active })
                        .ToList();
            }
        }

        public static Task<List<MstJobViewModel>> GetAllJobByOrgTypeAsync(string id_org_type)
        {
            return Task.FromResult(GetAllJobByOrgType(id_org_type));
        }
    }
}
