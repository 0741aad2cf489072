/*
 * Holds the form data for an aircraft application. Application carries registration_number plus
 * eleven text fields, each paired with a matching string under the _evaluasi suffix, while
 * AircraftData carries a single string. Application is used by PPPPUApprovalFormViewModel and
 * PPPPURegisterFormViewModel, and AircraftData by the register form alone.
 */
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class Application
    {
        /// <summary>
        /// As a non-nullable int, registration_number reads 0 until assigned, while every string
        /// field below starts as null.
        /// </summary>
        [Display(Name = "Registration Number")]
        public int registration_number { get; set; }

        [Display(Name = "Aircraft Type")]
        public string aircraft_type { get; set; }
        /// <summary>
        /// The _evaluasi string sits beside its value field and has no Display attribute, so any
        /// generated label falls back to the raw property name; the same pairing repeats for every
        /// field below.
        /// </summary>
        public string aircraft_type_evaluasi { get; set; }

        [Display(Name = "Serial Number")]
        public string serial_number { get; set; }
        public string serial_number_evaluasi { get; set; }

        [Display(Name = "Registration Marks")]
        public string registration_marks { get; set; }
        public string registration_marks_evaluasi { get; set; }

        [Display(Name = "Operator")]
        public string Operator { get; set; }
        public string Operator_evaluasi { get; set; }

        [Display(Name = "Operator Address")]
        public string operator_address { get; set; }
        public string operator_address_evaluasi { get; set; }

        [Display(Name = "Owner")]
        public string owner { get; set; }
        public string owner_evaluasi { get; set; }

        [Display(Name = "Owner Address")]
        public string owner_address { get; set; }
        public string owner_address_evaluasi { get; set; }

        [Display(Name = "Guarantor")]
        public string guarantor { get; set; }
        public string guarantor_evaluasi { get; set; }

        [Display(Name = "Guarantor Address")]
        public string guarantor_address { get; set; }
        public string guarantor_address_evaluasi { get; set; }

        [Display(Name = "Insured")]
        public string insured { get; set; }
        public string insured_evaluasi { get; set; }

        [Display(Name = "Insured Address")]
        public string insured_address { get; set; }
        public string insured_address_evaluasi { get; set; }
    }
    public class AircraftData
    {
        public string a { get; set; }
    }
    public class AirTransportActivityDataandUse
    {

    }
    public class HumanResources
    {

    }
    public class Documents
    {

    }
}
