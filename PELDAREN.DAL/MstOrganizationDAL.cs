/*
 * Reads organisations from t_mst_organization through a new DbEntities context per call, which is
 * disposed before the method returns. One method gives the active organisations of a type as id
 * and name pairs for choice lists, sorted by name; the other gives one organisation's full record.
 * Both project inside the query, so only the listed columns are read.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class MstOrganizationDAL
    {
        /// <summary>The active organisations of a type as choices: id_lookup is the id, lookup_value the name.</summary>
        public static async Task<List<MstLookupViewModel>> GetDataByType(string id_org_type)
        {
            // The query is awaited inside the using block, so the context stays open until
            // ToListAsync has read every row; a task returned unawaited from here would outlive
            // the disposed context.
            using (var db = new DbEntities())
            {
                return await db.t_mst_organization
                    .Where(a => a.id_org_type == id_org_type && a.is_active == true)
                    .OrderBy(a => a.org_name)
                    .Select(a => new MstLookupViewModel
                    {
                        id_lookup = a.id_org,
                        lookup_value = a.org_name
                    }).ToListAsync();
            }
        }

        /// <summary>The organisation, or null when there is none with this id.</summary>
        public static MstOrganizationViewModel GetOrganizationById(string id_org)
        {
            using (var db = new DbEntities())
            {
                // Filters on id_org only, so inactive organisations are returned too;
                // registration_date is taken from the row's created_date, the time the
                // organisation record was made.
                return db.t_mst_organization
                    .Where(a => a.id_org == id_org)
                    .Select(a => new MstOrganizationViewModel
                    {
                        id_org = a.id_org,
                        id_trx_org = a.id_trx_org,
                        id_org_parent = a.id_org_parent,
                        id_org_type = a.id_org_type,
                        id_org_certificate = a.id_org_certificate,
                        id_country = a.id_country,
                        org_code = a.org_code,
                        org_name = a.org_name,
                        id_village = a.id_village,
                        address = a.address,
                        address_rt = a.address_rt,
                        address_rw = a.address_rw,
                        org_npwp_no = a.org_npwp_no,
                        org_tdp_no = a.org_tdp_no,
                        org_phone_no = a.org_phone_no,
                        org_fax_no = a.org_fax_no,
                        org_website = a.org_website,
                        owner_fullname = a.owner_fullname,
                        registration_date = a.created_date
                    }).FirstOrDefault();
            }
        }
    }
}
