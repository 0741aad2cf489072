/*
 * Reads an applicant's licence records joined to active lookup rows and returns them as id/value
 * pairs in the lookup view model shape. Each query opens its own context, runs inside it and
 * disposes it, so no state is shared between calls.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public partial class MstLookupDAL
    {
        /// <summary>
        /// Returns one pair per licence of the given type the applicant holds. The licence id goes
        /// in id_lookup and the licence number in lookup_value, not the type's own lookup fields.
        /// </summary>
        public static List<MstLookupViewModel> GetHisLicTypeByIdApplicanLicType(string id_applicant, string license_type)
        {
            List<MstLookupViewModel> ValidationMessageStore = new List<MstLookupViewModel>();

            using (DbEntities dbEntities = new DbEntities())
            {
                // The inner join drops licences whose type has no lookup row or an inactive one.
                // ToList runs the query before the using block disposes the context.
                ValidationMessageStore = (from license in dbEntities.t_mst_license
                              join lookup in dbEntities.t_mst_lookup on license.id_license_type equals lookup.id_lookup
                              where license.id_applicant == id_applicant && lookup.is_active == true && license.id_license_type == license_type
                              select new MstLookupViewModel
                              {
                                  id_lookup = license.id_mst_license,
                                  lookup_value = license.license_no
                              }).ToList();
            }

            return ValidationMessageStore;
        }

        /// <summary>
        /// Returns the applicant's licence types. There is one entry per licence, so a type held
        /// twice appears twice.
        /// </summary>
        public static List<MstLookupViewModel> GetHisLicTypeByIdApplican(string id_applicant)
        {
            List<MstLookupViewModel> ValidationMessageStore = new List<MstLookupViewModel>();

            using (DbEntities dbEntities = new DbEntities())
            {
                ValidationMessageStore = (from license in dbEntities.t_mst_license
                                          join lookup in dbEntities.t_mst_lookup on license.id_license_type equals lookup.id_lookup
                                          where license.id_applicant == id_applicant && lookup.is_active == true
                                          select new MstLookupViewModel
                                          {
                                              id_lookup = lookup.id_lookup,
                                              lookup_value = lookup.lookup_value
                                          }).ToList();
            }

            return ValidationMessageStore;
        }

        /// <summary>
        /// One held licence by its id; null when the id is unknown.
        /// </summary>
        public static MstLicenseViewModel GetMstLicenseByIdMstLicense(string id_mst_license)
        {
            // Delegates to MstLicenseDAL and runs no query of its own here.
            return MstLicenseDAL.GetDataByLicenseId(id_mst_license);
        }
    }
}
