/*
 * Declares three validation attributes that fail a property when its value is already stored in
 * the database. Each opens its own DbEntities context, counts rows whose column equals the
 * lower-cased string form of the value, and returns the error message passed to its constructor
 * when that count is above zero. A null value passes without any query. The first two attributes
 * run identical code against the same id_card_number column of t_mst_user.
 */
using PELDAREN.Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace PELDAREN.ViewModels
{
    public class AccountIDNumberExistAttribute : ValidationAttribute
    {
        public AccountIDNumberExistAttribute(string errorMessage) : base(errorMessage) { }

        protected override ValidationResult IsValid(object value,
            ValidationContext validationContext)
        {
            ValidationResult result = ValidationResult.Success;

            // Null means nothing was entered, so it passes, and any required check has to come
            // from another attribute.
            if (value == null)
            {
                return result;
            }

            //Get Entity Class  
            try
            {
                // A fresh context per call is disposed by the using block, so each validated value
                // costs one database query.
                using (DbEntities _db = new DbEntities())
                {
                    // Only the input is lower-cased: for input AB12 the query looks for
                    // id_card_number equal to ab12, and one matching row makes counter 1 and the
                    // value invalid.
                    var counter = _db.t_mst_user.Where(x => x.id_card_number.Equals(value.ToString().ToLower())).Select(x => x.id_card_number).Count();
                    if (counter > 0)
                    {
                        result = new ValidationResult(ErrorMessageString);
                    }
                }
            }
            catch (Exception ex) { throw ex; }

            return result;
        }
    }

    public class IdentityNumberExistAttribute : ValidationAttribute
    {
        public IdentityNumberExistAttribute(string errorMessage) : base(errorMessage) { }

        protected override ValidationResult IsValid(object value,
            ValidationContext validationContext)
        {
            ValidationResult result = ValidationResult.Success;

            if (value == null)
            {
                return result;
            }

            //Get Entity Class  
            try
            {
                using (DbEntities _db = new DbEntities())
                {
                    var counter = _db.t_mst_user.Where(x => x.id_card_number.Equals(value.ToString().ToLower())).Select(x => x.id_card_number).Count();
                    if (counter > 0)
                    {
                        result = new ValidationResult(ErrorMessageString);
                    }
                }
            }
            catch (Exception ex) { throw ex; }

            return result;
        }

    }

    public class ToflNoIsExistAttribute : ValidationAttribute
    {
        public ToflNoIsExistAttribute(string errorMessage) : base(errorMessage) { }

        protected override ValidationResult IsValid(object value,
            ValidationContext validationContext)
        {
            ValidationResult result = ValidationResult.Success;

            if (value == null)
            {
                return result;
            }

            //Get Entity Class  
            try
            {
                using (DbEntities _db = new DbEntities())
                {
                    // Same pattern against t_trx_lic_toefl_certificate, comparing toefl_certi_no
                    // with the lower-cased value.
                    var counter = _db.t_trx_lic_toefl_certificate.Where(x => x.toefl_certi_no.Equals(value.ToString().ToLower())).Select(x => x.toefl_certi_no).Count();
                    if (counter > 0)
                    {
                        result = new ValidationResult(ErrorMessageString);
                    }
                }
            }
            catch (Exception ex) { throw ex; }

            return result;
        }
    }

}
