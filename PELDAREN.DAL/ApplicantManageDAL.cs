/*
 * Supplies the applicant and user forms with their choices and reads the applicant form. The
 * choices are lookups of one group, a five-level location chain (country, state, district,
 * subdistrict, village) and role lists. Each location level is filtered by the id picked at the
 * level above, so a form fills them top down. Each read opens its own DbEntities, keeps only
 * active rows and awaits the query inside the using. The three role lists share one query builder,
 * and the two applicant reads return tasks that are already complete.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    /// <summary>
    /// The choices of the applicant and user forms (lookups, locations, roles) and the applicant form itself.
    /// </summary>
    public class ApplicantManageDAL
    {
        /// <summary>The active lookups of a group (the group name as stored, e.g. "gender", "organization type").</summary>
        public static async Task<List<MstLookupViewModel>> GetLookupByGroupAsync(string lookup_group)
        {
            // The query is awaited before the using ends, so its rows are read while the context
            // is open; returning the task without awaiting would let the context be disposed
            // first.
            using (var db = new DbEntities())
            {
                // The is_active == true test drops rows whose flag is false or null. Rows come
                // back in id order, not in name order as the location lists do.
                return await db.t_mst_lookup
                    .Where(a => a.lookup_group == lookup_group && a.is_active == true)
                    .OrderBy(a => a.id_lookup)
                    .Select(a => new MstLookupViewModel
                    {
                        id_lookup = a.id_lookup,
                        lookup_group = a.lookup_group,
                        lookup_abbr = a.lookup_abbr,
                        lookup_value = a.lookup_value
                    }).ToListAsync();
            }
        }

        /// <summary>
        /// All active countries in name order; this is the only location level with no parent
        /// filter, so it starts the chain.
        /// </summary>
        public static async Task<List<MstLocCountryViewModel>> GetAllCountryAsync()
        {
            using (var db = new DbEntities())
            {
                return await db.t_mst_loc_country
                    .Where(a => a.is_active == true)
                    .OrderBy(a => a.country_name)
                    .Select(a => new MstLocCountryViewModel
                    {
                        id_country = a.id_country,
                        country_name = a.country_name,
                        country_code = a.country_code,
                        description = a.description
                    }).ToListAsync();
            }
        }

        /// <summary>
        /// Only the states whose id_country equals the chosen country; an id with no states gives
        /// an empty list, not an error.
        /// </summary>
        public static async Task<List<MstLocStateViewModel>> GetAllStateByCountryIdAsync(string id_country)
        {
            using (var db = new DbEntities())
            {
                return await db.t_mst_loc_state
                    .Where(a => a.id_country == id_country && a.is_active == true)
                    .OrderBy(a => a.state_name)
                    .Select(a => new MstLocStateViewModel
                    {
                        id_state = a.id_state,
                        id_country = a.id_country,
                        state_name = a.state_name,
                        state_code = a.state_code,
                        description = a.description
                    }).ToListAsync();
            }
        }

        /// <summary>
        /// Filters the same way as the state list, by the state id the user picked one level up.
        /// </summary>
        public static async Task<List<MstLocDistrictViewModel>> GetAllDistricByStateIdAsync(string id_state)
        {
            using (var db = new DbEntities())
            {
                return await db.t_mst_loc_district
                    .Where(a => a.id_state == id_state && a.is_active == true)
                    .OrderBy(a => a.district_name)
                    .Select(a => new MstLocDistrictViewModel
                    {
                        id_district = a.id_district,
                        id_state = a.id_state,
                        district_name = a.district_name,
                        district_code = a.district_code,
                        description = a.description
                    }).ToListAsync();
            }
        }

        public static async Task<List<MstLocSubdistricViewModel>> GetAllSubDistricByDistricIdAsync(string id_district)
        {
            using (var db = new DbEntities())
            {
                return await db.t_mst_loc_subdistrict
                    .Where(a => a.id_district == id_district && a.is_active == true)
                    .OrderBy(a => a.subdist_name)
                    .Select(a => new MstLocSubdistricViewModel
                    {
                        id_subdist = a.id_subdist,
                        id_district = a.id_district,
                        subdist_name = a.subdist_name,
                        subdist_code = a.subdist_code,
                        description = a.description
                    }).ToListAsync();
            }
        }

        /// <summary>
        /// Villages also carry postal_code, so picking a village can fill in the postcode.
        /// </summary>
        public static async Task<List<MstLocVillageViewModel>> GetAllVillageBySubdiscIdAsync(string id_subdist)
        {
            using (var db = new DbEntities())
            {
                return await db.t_mst_loc_village
                    .Where(a => a.id_subdist == id_subdist && a.is_active == true)
                    .OrderBy(a => a.village_name)
                    .Select(a => new MstLocVillageViewModel
                    {
                        id_village = a.id_village,
                        id_subdist = a.id_subdist,
                        village_name = a.village_name,
                        village_code = a.village_code,
                        postal_code = a.postal_code,
                        description = a.description
                    }).ToListAsync();
            }
        }

        /// <summary>
        /// A null flag takes neither branch in GetRolesAsync, so every active role is listed
        /// whatever its kind.
        /// </summary>
        public static Task<List<MstRoleViewModel>> GetAllRoleAsync()
        {
            return GetRolesAsync(null);
        }

        /// <summary>
        /// The roles of internal staff: a super-administrator role, or one that workflow activities are given to
        /// (t_mst_mapping_role_wf).
        /// </summary>
        public static Task<List<MstRoleViewModel>> GetAllRoleInternalAsync()
        {
            return GetRolesAsync(true);
        }

        /// <summary>The roles of external users (applicants, organisations): the roles that are not internal.</summary>
        public static Task<List<MstRoleViewModel>> GetAllRoleExternalAsync()
        {
            return GetRolesAsync(false);
        }

        /// <summary>
        /// internalRoles: true gives internal roles, false gives external roles, null gives both.
        /// </summary>
        private static async Task<List<MstRoleViewModel>> GetRolesAsync(bool? internalRoles)
        {
            using (var db = new DbEntities())
            {
                // roleWf is the set itself and not a list, so the Any below becomes part of the
                // same SQL rather than loading the mapping table.
                var roleWf = db.t_mst_mapping_role_wf;
                var roles = db.t_mst_role.Where(a => a.is_active);
                // A role is internal when is_sa is set or any workflow mapping names its Id. The
                // false branch negates exactly that test, so each active role lands in one of the
                // two lists and never in both.
                if (internalRoles == true)
                    roles = roles.Where(a => a.is_sa || roleWf.Any(w => w.id_role == a.Id));
                else if (internalRoles == false)
                    roles = roles.Where(a => !a.is_sa && !roleWf.Any(w => w.id_role == a.Id));
                // Sorted by description; the projection runs in the query and is read before the
                // context is disposed.
                return await roles.OrderBy(a => a.description).Select(MstRoleDAL.ToViewModel).ToListAsync();
            }
        }

        /// <summary>The applicant's form (t_mst_applicant), or null when there is no such applicant.</summary>
        public static Task<MstApplicantFormViewModel> GetApplicantByIdAsync(string id_applicant)
        {
            // The form is read on the caller's thread before this returns, and the result is then
            // wrapped in a completed task.
            return Task.FromResult(MstApplicantDAL.GetDataById(id_applicant));
        }

        /// <summary>The applicant's details page shows the same form read-only.</summary>
        public static Task<MstApplicantFormViewModel> GetDetailsByIdAsync(string id_applicant)
        {
            // Returns the same object as GetApplicantByIdAsync, so any change to the form read
            // changes the details page too.
            return GetApplicantByIdAsync(id_applicant);
        }
    }
}
