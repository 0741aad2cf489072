/*
 * Defines the main registration record and two row types, AuthorizedPerson and FollowingEmployees,
 * which PSORBOrganizationViewModel holds as lists beside one RegisterPSORBO. All three classes
 * repeat the same status and audit fields. Each has a constructor that sets is_history to false
 * and leaves is_active, the dates and the user fields null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class RegisterPSORBO
    {
        [Display(Name = "Certificated Name")]
        public string Certificated_Name { get; set; }

        [Display(Name = "Location of Premises")]
        public string Location_Premises { get; set; }

        [Display(Name = "A.General Description")]
        public string General_Description { get; set; }

        [Display(Name = "Authorized Person")]
        public string Authorized_Person { get; set; }

        [Display(Name = "THe Following Fulltime employess are nominated for approval")]
        public string Following_Nominated { get; set; }

        /// <summary>
        /// Declared as a string, so binding accepts any text here, and no attribute limits it to a
        /// number.
        /// </summary>
        [Display(Name = "Maximum number of student expects to teach at any one time")]
        public string Maximum_Number { get; set; }

        /// <summary>
        /// The dd/MM/yyyy pattern gives a two-digit day, a two-digit month and a four-digit year.
        /// ApplyFormatInEditMode applies the same pattern to edit fields, not only to display.
        /// </summary>
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}"),
        DataTypeAttribute(DataType.DateTime)]
        public Nullable<DateTime> issued_date { get; set; }
        /// <summary>
        /// These flags are nullable, so each has three states, and null is distinct from false.
        /// </summary>
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<DateTime> updated_date { get; set; }

        public RegisterPSORBO()
        {
            // A new record starts as not historical. Model binding or an object initializer that
            // sets is_history runs after the constructor and overrides this value.
            this.is_history = false;
        }

    }

    public class AuthorizedPerson
    {
        /// <summary>
        /// id_desc is a non-nullable Int32, so it is 0 until a value is assigned.
        /// </summary>
        public Int32 id_desc { get; set; }

        [Display(Name = "Name")]
        public string Name { get; set; }

        [Display(Name = "Job Title")]
        public string JobTitle { get; set; }

        [Display(Name = "Phone Number")]
        public string PhoneNumber { get; set; }

        [Display(Name = "Email Address")]
        public string Email { get; set; }
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}"),
        DataTypeAttribute(DataType.DateTime)]
        public Nullable<DateTime> issued_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<DateTime> updated_date { get; set; }

        public AuthorizedPerson()
        {
            this.is_history = false;
        }

    }

    /// <summary>
    /// Unlike AuthorizedPerson, this row type has no id field of its own.
    /// </summary>
    public class FollowingEmployees
    {

        [Display(Name = "Name")]
        public string Name { get; set; }

        [Display(Name = "Job Title")]
        public string JobTitle { get; set; }

        [Display(Name = "License/Certificate hold and Number")]
        public string License { get; set; }

        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}"),
        DataTypeAttribute(DataType.DateTime)]
        public Nullable<DateTime> issued_date { get; set; }
        public Nullable<bool> is_history { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<DateTime> updated_date { get; set; }

        public FollowingEmployees()
        {
            this.is_history = false;
        }
    }
}
