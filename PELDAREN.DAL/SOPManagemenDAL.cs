/*
 * Reads the active SOP types from the database, joins each to its licence type, licence category
 * and three lookup rows for display names, and returns them as view models, optionally narrowed by
 * category and licence type.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class SOPManagemenDAL
    {
        public SOPManagemenDAL()
        {
          
        }

        /// <summary>
        /// The SOP types of the licence hierarchy (category, licence type, SOP type) with their
        /// names, in that order; a category or licence type given narrows the list.
        /// </summary>
        public static List<SOPPositionViewModel> GetAllData(string id_license_category = null, string id_license_type = null)
        {
            // ToList runs inside this using block so the query executes before the context is
            // disposed; returning the unexecuted query would fail once the context is gone.
            using (DbEntities db = new DbEntities())
            {
                // These are inner joins, so an SOP type is dropped if any of its licence type,
                // category or three lookup rows is missing.
                var query = from st in db.t_mst_hl_sop_type
                            join lt in db.t_mst_hl_license_type on st.id_hl_lic_type equals lt.id_hl_lic_type
                            join lc in db.t_mst_hl_license_category on lt.id_hl_lic_category equals lc.id_hl_lic_category
                            join lkc in db.t_mst_lookup on lc.id_license_category equals lkc.id_lookup
                            join lkt in db.t_mst_lookup on lt.id_license_type equals lkt.id_lookup
                            join lks in db.t_mst_lookup on st.id_sop_type equals lks.id_lookup
                            where st.is_active == true
                            select new SOPPositionViewModel
                            {
                                // id_sop holds the SOP type row's own key, while id_sop_type holds
                                // its lookup id.
                                id_sop = st.id_hl_sop_type,
                                id_license_category = lc.id_license_category,
                                license_category_value = lkc.lookup_value,
                                id_license_type = lt.id_license_type,
                                license_type_value = lkt.lookup_value,
                                id_sop_type = st.id_sop_type,
                                sop_type_value = lks.lookup_value
                            };

                // A null or empty filter adds no condition.
                if (!string.IsNullOrEmpty(id_license_category))
                    query = query.Where(a => a.id_license_category == id_license_category);
                if (!string.IsNullOrEmpty(id_license_type))
                    query = query.Where(a => a.id_license_type == id_license_type);

                // Sorting is by lookup ids, not by their display values.
                return query.OrderBy(a => a.id_license_category).ThenBy(a => a.id_license_type).ThenBy(a => a.id_sop_type).ToList();
            }
        }
    }
}
