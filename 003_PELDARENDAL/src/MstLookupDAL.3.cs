using System.Collections.Generic;
using System.Linq;
using PELDAREN.ViewModels;
using PELDAREN.Models;
using System.Data.Entity.Core.Objects;
using System.Data.Entity;
using PELDAREN.Services;


namespace PELDAREN.DAL
{
    public partial class MstLookupDAL
    {

        /// <summary>
        /// Returns active lookups joined to active licence categories of the application, ordered
        /// by id_lookup. An unknown appName gives an empty list, not null.
        /// </summary>
        public static List<MstLookupViewModel> GetLookupListByApplication(string appName)
        {
            List<MstLookupViewModel> lookups = new List<MstLookupViewModel>();
            using (DbEntities db = new DbEntities())
            {
                // The join matches id_lookup to id_license_category, so a lookup appears only when
                // a category shares its id; a lookup matched by several active categories appears
                // once per match.
                var dbData = (from lk in db.t_mst_lookup
                              join hl_lc in db.t_mst_hl_license_category on lk.id_lookup equals hl_lc.id_license_category
                              where hl_lc.id_application == appName
                              && lk.is_active == true
                              && hl_lc.is_active == true
                              select new { lk,hl_lc }).Select(x => new MstLookupViewModel()
                              {
                                  id_lookup = x.lk.id_lookup,
                                  lookup_value = x.lk.lookup_value
                              }).OrderBy(x => x.id_lookup).ToList();

                lookups = dbData;
            }

            return lookups;
        }
        /// <summary>
        /// Returns only active lookups of the group, in no stated order.
        /// </summary>
        public static List<MstLookupViewModel> GetLookupListByGroup(string groupName)
        {
            List<MstLookupViewModel> lookups = new List<MstLookupViewModel>();
            using (DbEntities db = new DbEntities())
            {

                var dbData = db.t_mst_lookup.Where(a => a.lookup_group == groupName && a.is_active == true).Select(a => new MstLookupViewModel() { id_lookup = a.id_lookup, lookup_abbr = a.lookup_abbr ,lookup_value=a.lookup_value }).ToList();
                lookups = dbData;
            }
            return lookups;
        }

        /// <summary>
        /// Unlike GetLookupListByGroup, inactive lookups are included here.
        /// </summary>
        public static List<MstLookupViewModel> GetLookupListByGroupClassRating(string groupName)
        {
            List<MstLookupViewModel> lookups = new List<MstLookupViewModel>();
            using (DbEntities db = new DbEntities())
            {

                // No OrderBy, so row order is whatever the database returns.
                var dbData = db.t_mst_lookup.Where(a => a.lookup_group == groupName).Select(a => new MstLookupViewModel() { id_lookup = a.id_lookup, lookup_abbr = a.lookup_abbr, lookup_value = a.lookup_value }).ToList();
                lookups = dbData;
            }
            return lookups;
        }


    }
}
