/*
 * Reads license history records from the database through a fresh DbEntities context per call, so
 * the static methods share no state and can be called in any order. Two methods return one history
 * row as a TrxLicenseHisViewModel, one from transaction history and one from master history. The
 * third follows a history link back to the earlier license and returns its license number.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicenseHisDAL
    {
        public static TrxLicenseHisViewModel GetDataByIdTrxLicense(string id_trx_license)
        {
            var model = new TrxLicenseHisViewModel();
            using (var entities = new DbEntities())
            {
                // FirstOrDefault replaces the empty model, so the caller gets null when no history
                // row matches id_trx_license; with several matches, any one row may come back,
                // since no order is applied.
                model = entities.t_trx_license_his.Where(a => a.id_trx_license == id_trx_license)
                            .Select(a => new TrxLicenseHisViewModel
                            {
                                id_trx_license_his = a.id_trx_license_his,
                                id_trx_license = a.id_trx_license,
                                id_trx_license_old = a.id_trx_license_old,
                                is_active = a.is_active,
                                created_by = a.created_by,
                                created_date = a.created_date,
                                updated_by = a.updated_by,
                                updated_date = a.updated_date,
                            }).FirstOrDefault();
            }
            return model;
        }

        public static TrxLicenseHisViewModel GetDataToTrxByIdMstLicense(string id_mst_license)
        {
            var model = new TrxLicenseHisViewModel();
            using (var entities = new DbEntities())
            {
                // Master history fields are copied into the trx-named fields, so callers can
                // handle a master license's history with the same view model. The string
                // id_mst_license_his is parsed into the Guid id.
                model = entities.t_mst_license_his.Where(a => a.id_mst_license == id_mst_license)
                            .Select(a => new TrxLicenseHisViewModel
                            {
                                id_trx_license_his = Guid.Parse(a.id_mst_license_his),
                                id_trx_license = a.id_mst_license,
                                id_trx_license_old = a.id_mst_license_old,
                                is_active = a.is_active,
                                created_by = a.created_by,
                                created_date = a.created_date,
                                updated_by = a.updated_by,
                                updated_date = a.updated_date,
                            }).FirstOrDefault();
            }
            return model;
        }
        public static string GetLicenNoByIdTrxLicense(string id_trx_license)
        {
            string license_no = "";

            using(var entities = new DbEntities())
            {
                // The join matches the history row's id_trx_license_old to a license, so the
                // result is the previous license's number. For example, if license B's history row
                // names A as old, passing B returns A's license_no.
                var query = entities.t_trx_license_his
                                    .Join(
                                            entities.t_trx_license,
                                            his => his.id_trx_license_old,
                                            trx => trx.id_trx_license,
                                            (his, trx) => new
                                            {
                                                  his = his,
                                                  trx =trx
                                            })
                                    .Where(r => r.his.id_trx_license == id_trx_license)
                                    .Select(r => new
                                    {
                                        license_no = r.trx.license_no
                                    })
                                    .FirstOrDefault();
                // With no history row, or a null license_no, the method returns an empty string
                // instead of null.
                if(query != null)
                {
                    license_no = query.license_no != null ? query.license_no : "";
                }
            }
            return license_no;
        }
    }
}
