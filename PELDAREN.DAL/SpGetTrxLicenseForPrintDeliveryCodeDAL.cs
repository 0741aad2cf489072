/*
 * Fetches delivery-code print data for one license transaction by calling a stored procedure
 * through the entity context and copying each returned row into a view model. The context is
 * created and disposed inside the single call. ToList runs the query before disposal, so the
 * returned list stays usable afterwards.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using PELDAREN.DAL;

namespace PELDAREN.DAL
{
    public class SpGetTrxLicenseForPrintDeliveryCodeDAL
    {
        public static List<SpGetTrxLicenseForPrintDeliveryCodeViewModel> GetDataFirst(String id_trx_license)
        {
            List<SpGetTrxLicenseForPrintDeliveryCodeViewModel> Result = new List<SpGetTrxLicenseForPrintDeliveryCodeViewModel>();

            using (DbEntities db = new DbEntities())
            {
                // Every row the procedure returns is kept, with seven fields copied, so the list
                // may hold zero, one or several entries.
                Result = db.sp_get_trx_license_for_print_delivery_code(id_trx_license).Select(a => new SpGetTrxLicenseForPrintDeliveryCodeViewModel
                {
                    id_trx_license = a.id_trx_license,
                    applicant_name = a.applicant_name,
                    org_name = a.org_name,
                    delivery_code = a.delivery_code,
                    license_name = a.license_name,
                    sop_name = a.sop_name,
                    reg_no = a.reg_no
                }).ToList();
            }

            return Result;
        }
    }
}
