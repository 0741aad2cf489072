/*
 * Calls a stored procedure with a license type string and maps each returned lookup row to a view
 * model that carries only the row's lookup id and value, as the SOP type id and name.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.Validation;
using System.Linq.Expressions;
namespace PELDAREN.DAL
{
    public class MstMappingLicenseTypeAndWTIDAL
    {
        public static List<MstMappingLicenseTypeAndWTIViewModel> GetWTISopTypeByLicenseType(string licenseType)
        {
            var mstMappingLicenseTypeAndWTIViewModel = new List<MstMappingLicenseTypeAndWTIViewModel>();
            using (DbEntities db = new DbEntities())
            {
                // ToList reads every row while the context is still open, and when no rows come
                // back the method returns an empty list.
                mstMappingLicenseTypeAndWTIViewModel = db.sp_get_mapping_licensetypeandwti_by_licensetypeid(licenseType)
                    .Select(a => new MstMappingLicenseTypeAndWTIViewModel
                    {
                        SOPTypeId = a.id_lookup,
                        SOPTypeName = a.lookup_value,
                    }).ToList();
                return mstMappingLicenseTypeAndWTIViewModel;
            }
        }

    }
}
