/*
 * Lists the notes attached to one organisation application as view models, read in one query on a
 * context that lives only for the call.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxOrganizationNotesDAL
    {
        /// <summary>
        /// The active notes of an organisation application, oldest first.
        /// </summary>
        public static List<TrxOrganizationNotesViewModel> GetListTrxOrganizationNotesByOrgId(string id_trx_org)
        {
            using (DbEntities db = new DbEntities())
            {
                // Drafts are included, since is_draft is copied but not filtered. Rows with a null
                // is_active are excluded by the == true test, so every returned is_active is true.
                return db.t_trx_organization_notes.Where(a => a.id_trx_org == id_trx_org && a.is_active == true)
                    .OrderBy(a => a.created_date)
                    .Select(a => new TrxOrganizationNotesViewModel
                    {
                        id_trx_org_notes = a.id_trx_org_notes,
                        id_trx_org = a.id_trx_org,
                        notes = a.notes,
                        is_draft = a.is_draft,
                        is_active = a.is_active,
                        created_by = a.created_by,
                        created_date = a.created_date,
                        updated_by = a.updated_by,
                        updated_date = a.updated_date
                    }).ToList();
            }
        }
    }
}
