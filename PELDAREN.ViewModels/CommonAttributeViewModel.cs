/*
 * Defines two property validation attributes. One passes values whose text parses as a decimal.
 * The other requires a DateTime property to be later than a sibling property, which it reads by
 * reflection from the object being validated. Each reports the message passed to its constructor
 * when the check fails.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace PELDAREN.ViewModels
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class IsNumericAttribute : ValidationAttribute
    {
        public IsNumericAttribute(string errorMessage) : base(errorMessage)
        {
        }

        /// <summary>
        /// Any exception from ToString or decimal.Parse, including the one a null value causes,
        /// becomes the failure result. The current culture decides which separators are accepted.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            ValidationResult validationResult = ValidationResult.Success;

            try
            {
                decimal.Parse(value.ToString());
            }
            catch(Exception)
            {
                validationResult = new ValidationResult(ErrorMessageString);
            }

            return validationResult;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class DateGreaterThanAttribute : ValidationAttribute
    {
        private string otherPropertyName;

        public DateGreaterThanAttribute(string otherPropertyName, string errorMessage) : base(errorMessage)
        {
            this.otherPropertyName = otherPropertyName;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            ValidationResult validationResult = ValidationResult.Success;

            try
            {

                // The other property is looked up by name on the runtime type of the validated
                // object.
                PropertyInfo otherPropertyInfo = validationContext.ObjectType.GetProperty(this.otherPropertyName);
                // Only the exact DateTime type passes this test, so a DateTime? property gets the
                // fixed message below.
                if (otherPropertyInfo.PropertyType.Equals(new DateTime().GetType()))
                {
                    DateTime toValidate = (DateTime)value;
                    DateTime referenceProperty = (DateTime)otherPropertyInfo.GetValue(validationContext.ObjectInstance, null);
                    // CompareTo returns 0 for equal dates, so equal values fail and the value must
                    // be strictly later.
                    if (toValidate.CompareTo(referenceProperty) < 1)
                    {
                        validationResult = new ValidationResult(ErrorMessageString);
                    }
                }
                else
                {
                    validationResult = new ValidationResult("An error occurred while validating the property. OtherProperty is not of type DateTime");
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }

            return validationResult;
        }
    }

}
