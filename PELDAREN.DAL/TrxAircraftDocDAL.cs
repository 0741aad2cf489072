/*
 * Reads the documents attached to an aircraft application from t_trx_aircraft_doc and skips
 * inactive rows. One query gives a light list without file contents. The other joins each document
 * to its category's lookup name, the application's SOP type and that type's document mapping, and
 * adds the latest remark. Both run synchronously and wrap the finished list in a completed task,
 * so callers can await them although no work is left by then.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Reads the documents uploaded with an aircraft application.
    /// </summary>
    public class TrxAircraftDocDAL
    {
        /// <summary>
        /// The application's active documents without their files, for updating their checks.
        /// </summary>
        public static Task<List<TrxAircraftDocViewModel>> GetListTrxAircraftDocByIdAircraft(string id_trx_aircraft)
        {
            // The list is filled inside the using block and the task is built after the context is
            // disposed; the query has already run, so nothing touches the disposed context.
            List<TrxAircraftDocViewModel> result;
            using (DbEntities db = new DbEntities())
            {
                result = db.t_trx_aircraft_doc.Where(a => a.id_trx_aircraft == id_trx_aircraft && a.is_active == true)
                    .Select(a => new TrxAircraftDocViewModel
                    {
                        id_trx_aircraft_doc = a.id_trx_aircraft_doc,
                        id_trx_aircraft = a.id_trx_aircraft,
                        id_doc_category = a.id_doc_category,
                        doc_file_name = a.doc_file_name,
                        is_satisfied = a.is_satisfied
                    }).ToList();
            }
            return Task.FromResult(result);
        }

        /// <summary>
        /// The application's active documents with their files, each named by its category and
        /// ordered as the SOP type's document mapping orders them; doc_remark_log holds the latest
        /// remark.
        /// </summary>
        public static Task<List<TrxAircraftDocViewModel>> GetListTrxAircraftDocByIdTrxAircraftWithJoin(string id_trx_aircraft)
        {
            List<TrxAircraftDocViewModel> result;
            using (DbEntities db = new DbEntities())
            {
                // The inner join to t_mst_lookup drops any document whose id_doc_category matches
                // no lookup. The join to t_trx_aircraft supplies id_sop_type_aircraft, which
                // selects the mapping row for this document's category.
                result = (from d in db.t_trx_aircraft_doc
                          join lk in db.t_mst_lookup on d.id_doc_category equals lk.id_lookup
                          join ac in db.t_trx_aircraft on d.id_trx_aircraft equals ac.id_trx_aircraft
                          where d.id_trx_aircraft == id_trx_aircraft && d.is_active == true
                          let map = db.t_mst_mapping_sop_document.Where(m => m.id_sop_type == ac.id_sop_type_aircraft && m.id_doc_category == d.id_doc_category).FirstOrDefault()
                          orderby map.doc_order
                          select new TrxAircraftDocViewModel
                          {
                              // custom_filter, is_mandatory and doc_order come from the first
                              // mapping row for the SOP type and category. doc_remark_log is a
                              // subquery that takes the doc_remark of the document's newest remark
                              // by created_date, and is null when the document has none.
                              id_trx_aircraft_doc = d.id_trx_aircraft_doc,
                              id_trx_aircraft = d.id_trx_aircraft,
                              id_sop_type = ac.id_sop_type_aircraft,
                              id_doc_category = d.id_doc_category,
                              label_name = lk.lookup_value,
                              custom_filter = map.custom_filter,
                              is_mandatory = map.is_mandatory,
                              doc_order = map.doc_order,
                              doc_file_name = d.doc_file_name,
                              doc_file_extension = d.doc_file_extension,
                              doc_file_data = d.doc_file_data,
                              doc_file_size = d.doc_file_size,
                              is_satisfied = d.is_satisfied,
                              is_active = d.is_active,
                              doc_remark_log = db.t_trx_aircraft_doc_remark.Where(r => r.id_trx_aircraft_doc == d.id_trx_aircraft_doc)
                                                 .OrderByDescending(r => r.created_date).Select(r => r.doc_remark).FirstOrDefault(),
                              created_by = d.created_by,
                              created_date = d.created_date,
                              updated_by = d.updated_by,
                              updated_date = d.updated_date
                          }).ToList();
            }
            // As in the first method, the task is already complete; the file data is included
            // here, so each row carries the whole file.
            return Task.FromResult(result);
        }
    }
}
