using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using PELDAREN.Models;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// The reference lists of the personnel profile forms (rank, position, education, gender): active lookups of the
    /// groups SC_RANK, SC_POSITION, SC_EDUCATION and SC_GENDER, whose values the profile keeps as text.
    /// </summary>
    public static class CommonViewModel
    {
        public static List<MstLookupViewModel> GetRank()
        {
            return GetReferences("SC_RANK");
        }

        public static List<MstLookupViewModel> GetPosition()
        {
            return GetReferences("SC_POSITION");
        }

        public static List<MstLookupViewModel> GetEducation()
        {
            return GetReferences("SC_EDUCATION");
        }

        public static List<MstLookupViewModel> GetGender()
        {
            return GetReferences("SC_GENDER");
        }

        /// <summary>
        /// Value and text are both lookup_value, because the profile keeps the text. The Task is
        /// already completed when returned, so nothing runs asynchronously.
        /// </summary>
        public static Task<SelectList> SelectListReferences(this List<MstLookupViewModel> references, string refCode, string selected)
        {
            return Task.FromResult(new SelectList(references.Where(a => a.lookup_group == refCode), "lookup_value", "lookup_value", selected));
        }

        private static List<MstLookupViewModel> GetReferences(string refCode)
        {
            using (DbEntities db = new DbEntities())
            {
                // ToList runs the query before the context is disposed, since a lazy result would
                // fail afterwards. Ordering by id_lookup fixes the dropdown order.
                return db.t_mst_lookup.Where(a => a.lookup_group == refCode && a.is_active == true)
                    .OrderBy(a => a.id_lookup)
                    .Select(a => new MstLookupViewModel { id_lookup = a.id_lookup, lookup_group = a.lookup_group, lookup_value = a.lookup_value })
                    .ToList();
            }
        }
    }
}
