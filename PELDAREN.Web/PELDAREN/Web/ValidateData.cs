/*
 * Defines DataAnnotations validation attributes that check a submitted user name or email against
 * the login and lookup tables, and each check opens a new DbEntities context for its query. Three
 * attributes reject a value when a matching row exists: a taken user name, a taken email, or an
 * email domain found among active lookup values. Three reject it when no match exists: an unknown
 * email, an unknown user name, or a user name with no approved login. LoginIsExsistAttribute and
 * UserApprovedAttribute return fixed text instead of the message passed to their constructors.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;
using PELDAREN.Models;

namespace PELDAREN.Web
{
    #region Register
    //Add Attribute Is User Exist
        [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
        public class UserIsExsistAttribute : ValidationAttribute
        {
            /// <summary>
            /// errorMessage becomes ErrorMessageString, the text returned when the user name is
            /// already taken.
            /// </summary>
            public UserIsExsistAttribute(string errorMessage)
                : base(errorMessage)
            { }

            protected override System.ComponentModel.DataAnnotations.ValidationResult IsValid(object value, System.ComponentModel.DataAnnotations.ValidationContext validationContext)
            {
                // Starts as success; only a matching login row changes it to a failure.
                System.ComponentModel.DataAnnotations.ValidationResult resultvalue = ValidationResult.Success;                                          
                try
                {
                    using (var context = new DbEntities())
                    {
                        // A null value passes without touching the database.
                        if (value == null)
                        {
                            return resultvalue;
                        }
                        // Both sides are lowered, so "Alice" and "alice" both become "alice", and
                        // a login row with that name in any case counts.
                        var CountRow = context.t_mst_user_login.Where(x => x.UserName.ToLower().Equals(value.ToString().ToLower())).Select(x => x.Id).Count();
                        if (CountRow > 0)
                        {
                            resultvalue = new System.ComponentModel.DataAnnotations.ValidationResult(this.ErrorMessageString);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any database error propagates to the caller of validation instead of
                    // producing a validation result.
                    throw e;
                }
                return resultvalue;
            }
        }

        /// <summary>
        /// Rejects an email whose domain part matches an active lookup value.
        /// </summary>
        public class EmailIsRestrictedAttribute : ValidationAttribute
        {
            /// <summary>
            /// errorMessage is returned when the email's domain matches an active lookup row.
            /// </summary>
            public EmailIsRestrictedAttribute(string errorMessage)
                : base(errorMessage)
            { }

            protected override System.ComponentModel.DataAnnotations.ValidationResult IsValid(object value, System.ComponentModel.DataAnnotations.ValidationContext validationContext)
            {
                System.ComponentModel.DataAnnotations.ValidationResult resultvalue = ValidationResult.Success;
                try
                {
                    string email = value.ToString();
                    string[] split = email.Split('@');
                    if (split.Length == 2)
                    {
                        var Domain = split[1];
                        using (var context = new DbEntities())
                        {
                            // Only is_active and the value are tested, so any active lookup row
                            // with that value counts, whatever kind of lookup it is.
                            var CountRow = context.t_mst_lookup.Where(x => x.is_active == true && x.lookup_value.Equals(Domain)).Select(x => x.id_lookup).Count();
                            if (CountRow > 0)
                            {
                                resultvalue = new System.ComponentModel.DataAnnotations.ValidationResult(this.ErrorMessageString);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
                return resultvalue;
            }
        }
    #endregion

    #region Forgot Password
    //Add Attribute Is Email Exist
        public class EmailIsExsistAttribute : ValidationAttribute
        {
            /// <summary>
            /// errorMessage is returned when the email is already registered.
            /// </summary>
            public EmailIsExsistAttribute(string errorMessage)
                : base(errorMessage)
            { }

            protected override System.ComponentModel.DataAnnotations.ValidationResult IsValid(object value, System.ComponentModel.DataAnnotations.ValidationContext validationContext)
            {                
                System.ComponentModel.DataAnnotations.ValidationResult resultvalue = ValidationResult.Success;
                try
                {
                    using (var context = new DbEntities())
                    {
                        var CountRow = context.t_mst_user_login.Where(x => x.Email.ToLower().Equals(value.ToString().ToLower())).Select(x => x.Id).Count();
                        if (CountRow > 0)
                        {
                            resultvalue = new System.ComponentModel.DataAnnotations.ValidationResult(this.ErrorMessageString);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
                return resultvalue;
            }
        }

    #endregion

    #region Forgot Password
    //Add Attribute Is Email Not Exist
        public class EmailNotExsistAttribute : ValidationAttribute
        {
            /// <summary>
            /// errorMessage is returned when no login has the email.
            /// </summary>
            public EmailNotExsistAttribute(string errorMessage)
                : base(errorMessage)
            { }

            protected override System.ComponentModel.DataAnnotations.ValidationResult IsValid(object value, System.ComponentModel.DataAnnotations.ValidationContext validationContext)
            {
                System.ComponentModel.DataAnnotations.ValidationResult resultvalue = ValidationResult.Success;
                try
                {
                    using (var context = new DbEntities())
                    {
                        var CountRow = context.t_mst_user_login.Where(x => x.Email.ToLower().Equals(value.ToString().ToLower())).Select(x => x.Id).Count();
                        // The reverse of EmailIsExsistAttribute: it fails only when no login has
                        // this email, so an unknown address is rejected.
                        if (CountRow == 0)
                        {
                            resultvalue = new System.ComponentModel.DataAnnotations.ValidationResult(this.ErrorMessageString);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
                return resultvalue;
            }
        }
    #endregion

    #region Login

    //Add Attribute Is Login Exist
        public class LoginIsExsistAttribute : ValidationAttribute
        {
            /// <summary>
            /// errorMessage is stored in the base class, but the failure below uses its own text.
            /// </summary>
            public LoginIsExsistAttribute(string errorMessage)
                : base(errorMessage)
            { }

            protected override System.ComponentModel.DataAnnotations.ValidationResult IsValid(object value, System.ComponentModel.DataAnnotations.ValidationContext validationContext)
            {
                System.ComponentModel.DataAnnotations.ValidationResult resultvalue = ValidationResult.Success;
                try
                {
                    using (var context = new DbEntities())
                    {
                        var CountRow = context.t_mst_user_login.Where(x => x.UserName.ToLower().Equals(value.ToString().ToLower())).Select(x => x.Id).Count();
                        // Zero matching rows means the user name is unknown; any count above zero
                        // passes, including several rows that differ only in case.
                        if (CountRow == 0)
                        {
                            // This text is used whatever message was given to the constructor.
                            resultvalue = new System.ComponentModel.DataAnnotations.ValidationResult("Username does not exist");
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
                return resultvalue;
            }
        }

        /// <summary>
        /// Fails unless the user name belongs to an approved login.
        /// </summary>
        public class UserApprovedAttribute : ValidationAttribute
        {
            public UserApprovedAttribute(string errorMessage)
                : base(errorMessage)
            { }

            protected override System.ComponentModel.DataAnnotations.ValidationResult IsValid(object value, System.ComponentModel.DataAnnotations.ValidationContext validationContext)
            {
                System.ComponentModel.DataAnnotations.ValidationResult resultvalue = ValidationResult.Success;
                try
                {
                    using (var context = new DbEntities())
                    {
                        // Both conditions must hold on the same row, a matching user name whose
                        // IsApproved is true; an unknown name also fails, with the same fixed
                        // message.
                        var CountRow = context.t_mst_user_login.Where(x => x.UserName.ToLower().Equals(value.ToString().ToLower()) && x.IsApproved == true ).Select(x => x.Id).Count();
                        if (CountRow == 0)
                        {
                            resultvalue = new System.ComponentModel.DataAnnotations.ValidationResult("Your account does not approved");
                        }
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
                return resultvalue;
            }
        }
    #endregion
}
