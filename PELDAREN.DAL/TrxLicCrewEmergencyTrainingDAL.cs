/*
 * Reads crew emergency training rows into TrxLicCrewEmergencyTrainingViewModel lists, with one
 * DbEntities context per call, sorted by recurrent_date ascending. The application query keys on
 * id_trx_license and keeps only rows with is_active true. The issued-licence query keys on
 * id_mst_license, applies no active filter and stores the issued row's id in
 * id_trx_emergency_training. Only the id and the two dates are carried over.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicCrewEmergencyTrainingDAL
    {
        /// <summary>
        /// The active crew emergency training entries of a licence application.
        /// </summary>
        public static List<TrxLicCrewEmergencyTrainingViewModel> GetListTrxLicCrewEmergencyTrainingByLicenseId(string id_trx_license)
        {
            List<TrxLicCrewEmergencyTrainingViewModel> list = new List<TrxLicCrewEmergencyTrainingViewModel>();
            using (var db = new DbEntities())
            {
                // ToList runs the query before the using block disposes the context; a licence
                // with no active rows yields an empty list, not null.
                list = db.t_trx_lic_crew_emergency_training.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderBy(a => a.recurrent_date).Select(a => new TrxLicCrewEmergencyTrainingViewModel
                    {
                        id_trx_emergency_training = a.id_trx_emergency_training,
                        recurrent_date = a.recurrent_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }

        /// <summary>
        /// The crew emergency training entries of an issued licence, as rows for a new application.
        /// </summary>
        public static List<TrxLicCrewEmergencyTrainingViewModel> GetDataByLicenseIdToTrxCrewEmergencyTraining(string id_mst_license)
        {
            List<TrxLicCrewEmergencyTrainingViewModel> list = new List<TrxLicCrewEmergencyTrainingViewModel>();
            using (var db = new DbEntities())
            {
                // Inactive issued rows are included, since nothing here filters on is_active.
                list = db.t_mst_lic_crew_emergency_training.Where(a => a.id_mst_license == id_mst_license)
                    .OrderBy(a => a.recurrent_date).Select(a => new TrxLicCrewEmergencyTrainingViewModel
                    {
                        id_trx_emergency_training = a.id_mst_emergency_training,
                        recurrent_date = a.recurrent_date,
                        expired_date = a.expired_date
                    }).ToList();
            }
            return list;
        }
    }
}
