/*
 * Reads the active SOP type to licence category mappings and joins the lookup table twice, once to
 * name the SOP type and once to name the category. The list is built synchronously and returned in
 * a task that is already complete.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class CommonMasterDAL
    {
        /// <summary>
        /// The active SOP type to licence category mappings (t_mst_mapping_sop_category) with
        /// their names.
        /// </summary>
        public static Task<List<SOPPositionViewModel>> GetListMstSOPCategory()
        {
            List<SOPPositionViewModel> result;
            using (DbEntities db = new DbEntities())
            {
                // Both joins are inner joins, so a mapping whose SOP type or category id has no
                // lookup row is left out. The ordering keeps all SOP types of one category
                // together.
                result = (from m in db.t_mst_mapping_sop_category
                          join s in db.t_mst_lookup on m.id_sop_type equals s.id_lookup
                          join c in db.t_mst_lookup on m.id_license_category equals c.id_lookup
                          where m.is_active == true
                          orderby m.id_license_category, m.id_sop_type
                          select new SOPPositionViewModel
                          {
                              // id_sop holds the mapping row's id and not the SOP type id, which
                              // goes in id_sop_type.
                              id_sop = m.id_mapping_sop_category,
                              id_sop_type = m.id_sop_type,
                              sop_type_value = s.lookup_value,
                              id_license_category = m.id_license_category,
                              license_category_value = c.lookup_value
                          }).ToList();
            }
            // The query has already run inside the using, so only the finished list leaves the
            // method.
            return Task.FromResult(result);
        }
    }
}
