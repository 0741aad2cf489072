/*
 * Reads organisation application data: one application header by id, and the approval groups with
 * their members shaped as inspector types and inspectors. Each method opens and disposes its own
 * DbEntities and returns fully loaded models or lists.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxOrganizationDAL
    {
        /// <summary>
        /// The organisation application; an empty model (id_trx_org null) when the id is unknown.
        /// </summary>
        public static TrxOrganizationViewModel GetTrxOrganizationById(string id_trx_org)
        {
            using (DbEntities db = new DbEntities())
            {
                // No is_active filter, so inactive applications are returned too. An unknown id
                // gives a model with every field at its default rather than null.
                return db.t_trx_organization.Where(a => a.id_trx_org == id_trx_org).Select(a => new TrxOrganizationViewModel
                {
                    id_trx_org = a.id_trx_org,
                    id_org_parent = a.id_org_parent,
                    id_org_certificate = a.id_org_certificate,
                    id_org_type = a.id_org_type,
                    id_sop_type = a.id_sop_type,
                    id_phase = a.id_phase,
                    id_country = a.id_country,
                    id_wf_status = a.id_wf_status,
                    is_draft = a.is_draft,
                    is_active = a.is_active,
                    created_by = a.created_by,
                    created_date = a.created_date,
                    updated_by = a.updated_by,
                    updated_date = a.updated_date
                }).FirstOrDefault() ?? new TrxOrganizationViewModel();
            }
        }

        /// <summary>
        /// The inspector types are the active approval groups, each offering its active members
        /// (user id and full name) as inspectors.
        /// </summary>
        public static List<PSNAAircraftInspectorTypeViewModel> GetListPSNAAircraftInspectorType()
        {
            using (DbEntities db = new DbEntities())
            {
                // Groups are loaded sorted by name, and the result keeps that order.
                var groups = db.t_mst_approval_group.Where(a => a.is_active == true).OrderBy(a => a.group_name).ToList();
                // All active memberships load in one query, ordered by full name. The inner join
                // drops memberships whose user row is missing, and the user's own status is not
                // checked.
                var members = (from m in db.t_mst_approval_group_member
                               join u in db.t_mst_user on m.id_user equals u.id_user
                               where m.is_active == true
                               orderby u.fullname
                               select new { m.id_approval_group, u.id_user, u.fullname }).ToList();

                // Members are matched to their groups in memory, and Where keeps the full-name
                // order. A group with no active members gets an empty list, and members of
                // inactive groups are left out.
                return groups.Select(g => new PSNAAircraftInspectorTypeViewModel
                {
                    id_inspector_type = g.id_approval_group,
                    name_inspector_type = g.group_name,
                    PSNAAircraftInspectorViewModel = members.Where(m => m.id_approval_group == g.id_approval_group)
                                                            .Select(m => new PSNAAircraftInspectorViewModel { id = m.id_user, name = m.fullname })
                                                            .ToList()
                }).ToList();
            }
        }
    }
}
