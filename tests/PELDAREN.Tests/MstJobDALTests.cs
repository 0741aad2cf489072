/*
 * Checks that MstJobDAL.GetAllJobByOrgType returns only the active jobs mapped to the given
 * organisation type, ordered by job name.
 */
using System;
using System.Linq;
using PELDAREN.DAL;
using PELDAREN.Models;
using Xunit;

namespace PELDAREN.Tests
{
    public class MstJobDALTests
    {
        [Fact]
        public void OrganisationTypeOffersItsMappedActiveJobsByName()
        {
            string orgType = Guid.NewGuid().ToString();
            string pilot = Guid.NewGuid().ToString(), engineer = Guid.NewGuid().ToString(), retired = Guid.NewGuid().ToString(), unmapped = Guid.NewGuid().ToString();
            using (var db = new DbEntities())
            {
                db.t_mst_job.Add(new t_mst_job { id_job = pilot, job_name = "Pilot", is_active = true });
                db.t_mst_job.Add(new t_mst_job { id_job = engineer, job_name = "Engineer", is_active = true });
                // Navigator is mapped but inactive, and Dispatcher is active but has no mapping;
                // neither is expected.
                db.t_mst_job.Add(new t_mst_job { id_job = retired, job_name = "Navigator", is_active = false });
                db.t_mst_job.Add(new t_mst_job { id_job = unmapped, job_name = "Dispatcher", is_active = true });
                foreach (var job in new[] { pilot, engineer, retired })
                    db.t_mst_mapping_org_type_job.Add(new t_mst_mapping_org_type_job { id_mapping_org_type_job = Guid.NewGuid().ToString(), id_org_type = orgType, id_job = job, is_active = true });
                db.SaveChanges();
            }

            // Engineer comes before Pilot although Pilot was added first: the result is sorted by
            // name.
            Assert.Equal(new[] { engineer, pilot }, MstJobDAL.GetAllJobByOrgType(orgType).Select(x => x.id_job).ToArray());
        }
    }
}
