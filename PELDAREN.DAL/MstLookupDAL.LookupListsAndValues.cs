/*
 * Static read helpers over the t_mst_lookup table that return lookup rows as MstLookupViewModel
 * lists or single values, filtered by application, group, id or abbreviation. Each method opens
 * its own DbEntities context in a using block and materialises the query with ToList or
 * FirstOrDefault before that context is disposed, so callers get plain objects. No state is shared
 * and the methods can be called in any order.
 */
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

        public static List<MstLookupViewModel> GetLookupListByApplication(string appName)
        {
            // Never returned as is: ToList replaces it, and an application with no matches yields
            // an empty list rather than null.
            List<MstLookupViewModel> lookups = new List<MstLookupViewModel>();
            using (DbEntities db = new DbEntities())
            {
                // A lookup matches when its id_lookup equals an active category's
                // id_license_category for the application. It appears once for each matching
                // category row. Only id and value are filled, so lookup_abbr stays null; rows are
                // ordered by id_lookup.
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
        public static List<MstLookupViewModel> GetLookupListByGroup(string groupName)
        {
            List<MstLookupViewModel> lookups = new List<MstLookupViewModel>();
            using (DbEntities db = new DbEntities())
            {

                // Returns only active rows of the group, in whatever order the database gives,
                // since there is no OrderBy.
                var dbData = db.t_mst_lookup.Where(a => a.lookup_group == groupName && a.is_active == true).Select(a => new MstLookupViewModel() { id_lookup = a.id_lookup, lookup_abbr = a.lookup_abbr ,lookup_value=a.lookup_value }).ToList();
                lookups = dbData;
            }
            return lookups;
        }

        public static List<MstLookupViewModel> GetLookupListByGroupClassRating(string groupName)
        {
            List<MstLookupViewModel> lookups = new List<MstLookupViewModel>();
            using (DbEntities db = new DbEntities())
            {

                // Same projection as GetLookupListByGroup but without the is_active filter, so
                // inactive rows of the group are returned too.
                var dbData = db.t_mst_lookup.Where(a => a.lookup_group == groupName).Select(a => new MstLookupViewModel() { id_lookup = a.id_lookup, lookup_abbr = a.lookup_abbr, lookup_value = a.lookup_value }).ToList();
                lookups = dbData;
            }
            return lookups;
        }

        /// <summary>
        /// The text of one lookup; null when the id is unknown.
        /// </summary>
        public static string GetLookupValueByIdLookup(string id_lookup)
        {
            using (DbEntities db = new DbEntities())
            {
                // With no ordering, FirstOrDefault picks an arbitrary row if several share the id.
                return db.t_mst_lookup.Where(a => a.id_lookup == id_lookup).Select(a => a.lookup_value).FirstOrDefault();
            }
        }

        public static string GetLookupAbbrByIdLookup(string id_lookup)
        {
            using (DbEntities db = new DbEntities())
            {
                // Null both for an unknown id and for a row whose abbreviation is null.
                return db.t_mst_lookup.Where(a => a.id_lookup == id_lookup).Select(a => a.lookup_abbr).FirstOrDefault();
            }
        }

        /// <summary>
        /// The active SOP type of the licence type that carries the given abbreviation (for
        /// example "I" for the initial issue), found through the licence hierarchy; null when the
        /// licence type has none.
        /// </summary>
        public static MstLookupViewModel GetLookupByLookupAbbr(string lookup_abbr, string id_license_type)
        {
            using (DbEntities db = new DbEntities())
            {
                // Path is lookup to SOP type (id_lookup = id_sop_type), then SOP type to licence
                // type (id_hl_lic_type); the lookup row and the SOP-type row must both be active.
                return (from lk in db.t_mst_lookup
                        join hl_st in db.t_mst_hl_sop_type on lk.id_lookup equals hl_st.id_sop_type
                        join hl_lt in db.t_mst_hl_license_type on hl_st.id_hl_lic_type equals hl_lt.id_hl_lic_type
                        where hl_lt.id_license_type == id_license_type
                        && lk.lookup_abbr == lookup_abbr
                        && lk.is_active == true
                        && hl_st.is_active == true
                        select new MstLookupViewModel
                        {
                            // Unlike the list methods, lookup_group is filled here.
                            id_lookup = lk.id_lookup,
                            lookup_group = lk.lookup_group,
                            lookup_abbr = lk.lookup_abbr,
                            lookup_value = lk.lookup_value
                        }).FirstOrDefault();
            }
        }
    }
}
