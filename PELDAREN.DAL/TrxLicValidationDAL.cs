/*
 * Reads a licence validation into TrxLicenseValidationViewModel. It is either the active one of an
 * application or, as a history entry, the newest on an applicant's issued licences. Each method
 * runs one query in its own DbEntities context and returns the first row, or null.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;

namespace PELDAREN.DAL
{
    public class TrxLicValidationDAL
    {
        /// <summary>
        /// The active licence validation of a licence application; null when it has none.
        /// </summary>
        public static TrxLicenseValidationViewModel GetTrxLicValidationByLicenseId(string id_trx_license)
        {
            TrxLicenseValidationViewModel item = null;
            using (var db = new DbEntities())
            {
                // Among the active rows, the one with the latest until_check_date is returned, so
                // a validation running longer outranks an earlier-ending one.
                item = db.t_trx_lic_validation.Where(a => a.id_trx_license == id_trx_license && a.is_active == true)
                    .OrderByDescending(a => a.until_check_date).Select(a => new TrxLicenseValidationViewModel
                    {
                        id_trx_lic_validation = a.id_trx_lic_validation,
                        id_trx_license = a.id_trx_license,
                        id_validation_type = a.id_validation_type,
                        id_lic_type_validation = a.id_lic_type_validation,
                        id_position = a.id_position,
                        state_of_issue = a.state_of_issue,
                        pic_validation = a.pic_validation,
                        first_officer_validation = a.first_officer_validation,
                        from_check_date = a.from_check_date,
                        until_check_date = a.until_check_date,
                        is_history = a.is_history,
                        is_active = a.is_active,
                        created_by = a.created_by,
                        created_date = a.created_date,
                        updated_by = a.updated_by,
                        updated_date = a.updated_date
                    }).FirstOrDefault();
            }
            return item;
        }

        /// <summary>
        /// The validation of the applicant's most recent issued licence that has one, as a history
        /// entry for a new application; null when there is none.
        /// </summary>
        public static TrxLicenseValidationViewModel GetTrxLicValidationByLicenseMstId(string id_applicant)
        {
            TrxLicenseValidationViewModel item = null;
            using (var db = new DbEntities())
            {
                // The parameter is an applicant id. The inner join keeps only issued licences that
                // have validations. Results are ordered newest licence first by created_date and,
                // within that licence, by the validation ending latest.
                item = (from a in db.t_mst_lic_validation
                        join l in db.t_mst_license on a.id_mst_license equals l.id_mst_license
                        where l.id_applicant == id_applicant
                        orderby l.created_date descending, a.until_check_date descending
                        select new TrxLicenseValidationViewModel
                        {
                            // The master validation id fills id_trx_lic_validation, and
                            // id_trx_license takes the issued licence's own id_trx_license column.
                            // is_history is set to true while is_active is copied, and the audit
                            // fields stay unset.
                            id_trx_lic_validation = a.id_mst_lic_validation,
                            id_trx_license = l.id_trx_license,
                            id_validation_type = a.id_validation_type,
                            id_lic_type_validation = a.id_lic_type_validation,
                            id_position = a.id_position,
                            state_of_issue = a.state_of_issue,
                            pic_validation = a.pic_validation,
                            first_officer_validation = a.first_officer_validation,
                            from_check_date = a.from_check_date,
                            until_check_date = a.until_check_date,
                            is_history = true,
                            is_active = a.is_active
                        }).FirstOrDefault();
            }
            return item;
        }
    }
}
