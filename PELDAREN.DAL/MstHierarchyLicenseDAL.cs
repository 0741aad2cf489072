using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;

namespace PELDAREN.DAL
{
    /// <summary>
    /// The licence hierarchy: an SOP type (t_mst_hl_sop_type) sits under a licence type
    /// (t_mst_hl_license_type), which sits under a licence category (t_mst_hl_license_category).
    /// </summary>
    public class MstHierarchyLicenseDAL
    {
        /// <summary>
        /// The category and licence type an SOP type belongs to, with the lookup values of the
        /// licence type and the SOP type; null when the SOP type is not in the hierarchy.
        /// </summary>
        public static MstHierarchyLicenseViewModel GetDataBySopType(string id_sop_type)
        {
            using (var db = new DbEntities())
            {
                return (from s in db.t_mst_hl_sop_type
                        join t in db.t_mst_hl_license_type on s.id_hl_lic_type equals t.id_hl_lic_type
                        join c in db.t_mst_hl_license_category on t.id_hl_lic_category equals c.id_hl_lic_category
                        join lt in db.t_mst_lookup on t.id_license_type equals lt.id_lookup into ltj
                        from lt in ltj.DefaultIfEmpty()
                        join ls in db.t_mst_lookup on s.id_sop_type equals ls.id_lookup into lsj
                        from ls in lsj.DefaultIfEmpty()
                        where s.id_sop_type == id_sop_type
                        select new MstHierarchyLicenseViewModel
                        {
                            id_license_category = c.id_license_category,
                            id_license_type = t.id_license_type,
                            id_sop_type = s.id_sop_type,
                            id_license_type_value = lt.lookup_value,
                            id_sop_type_value = ls.lookup_value
                        }).FirstOrDefault();
            }
        }
    }
}
