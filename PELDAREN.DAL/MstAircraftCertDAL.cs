/*
 * Reads the active lookup rows of the "Aircraft Certificate" group and returns them as id and
 * value pairs, ordered by id.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class MstAircraftCertDAL
    {
        public static List<MstLookupViewModel> GetListAircraftCert()
        {
            var ListLookup = new List<MstLookupViewModel>();
            using (var DB = new DbEntities())
            {
                // ToList runs inside the using block, so the query executes before the context is
                // disposed; when no rows match, the result is an empty list, not null.
                ListLookup = DB.t_mst_lookup
                    .Where(ab => ab.lookup_group == "Aircraft Certificate"
                    && ab.is_active == true)
                    .Select(ab => new MstLookupViewModel
                    {
                        id_lookup = ab.id_lookup,
                        lookup_value = ab.lookup_value,
                    }).OrderBy(x => x.id_lookup).ToList();

            }
            return ListLookup;
        }
    }
}
