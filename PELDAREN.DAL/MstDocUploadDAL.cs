using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class MstDocUploadDAL
    {
        /// <summary>
        /// The document slots mapped to an SOP type whose mapping is (or is not) active, in their
        /// document order. The task is already complete when returned.
        /// </summary>
        public static Task<List<MstDocUploadViewModel>> GetListMstDocUpload(string id_sop_type, bool is_active)
        {
            using (var db = new DbEntities())
            {
                return Task.FromResult((from b in db.t_mst_mapping_sop_document
                                        join a in db.t_mst_lookup on b.id_doc_category equals a.id_lookup
                                        where b.id_sop_type == id_sop_type && b.is_active == is_active
                                        orderby b.doc_order
                                        select new MstDocUploadViewModel
                                        {
                                            id_doc_category = a.id_lookup,
                                            label_name = a.lookup_value,
                                            is_mandatory = b.is_mandatory ?? false,
                                            order_doc = b.doc_order ?? 0
                                        }).ToList());
            }
        }
    }
}
