/*
 * Carries descriptive technical data for one aircraft, covering engines, propellers, seats,
 * weights, endurance, description and operating history. Each Display attribute supplies the label
 * that data-annotation-aware views and validation messages show.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstAircraftDetailsViewModel
    {
        [Display(Name = "Engine Manufacture Name")]
        public string EngManName { get; set; }

        [Display(Name = "Engine Type Manufacture Name")]
        public string EngTypManName { get; set; }

        /// <summary>
        /// The counts and weights typed as int bind a missing value as 0 rather than null, so 0
        /// cannot be told apart from not entered.
        /// </summary>
        [Display(Name = "Total Engine")]
        public int TotEng { get; set; }

        [Display(Name = "Propeller Manufacture")]
        public string PropMan { get; set; }

        [Display(Name = "Propeller Type Manufacture Name")]
        public string PropTypManName { get; set; }

        /// <summary>
        /// Kept as a string, unlike the int engine count, so binding applies no numeric check.
        /// </summary>
        [Display(Name = "Number Propeller")]
        public string NumProp { get; set; }

        [Display(Name = "Powerplant Manufacture")]
        public string PowMan { get; set; }

        [Display(Name = "Number Of Seats")]
        public int NumOfSeat { get; set; }

        [Display(Name = "Minimum Amount Pilot")]
        public int MinAmPilot { get; set; }

        /// <summary>
        /// Free text, so the unit named in the label is not enforced.
        /// </summary>
        [Display(Name = "Flight Endurance (Miles of Hours)")]
        public string FlyEnd { get; set; }

        /// <summary>
        /// MTOW and MLW are strings while Weight below is an int, so comparing them needs parsing
        /// first.
        /// </summary>
        [Display(Name = "Maximum Takeoff Weight (MTOW)")]
        public string MTOW { get; set; }

        [Display(Name = "Maximum Landing Weight")]
        public string MLW { get; set; }

        [Display(Name = "Aircraft Description")]
        public string AirDesc { get; set; }

        [Display(Name = "Statement of Operating History and Ownership")]
        public string StateOPHis { get; set; }

        [Display(Name = "Total Passanger")]
        public int TotPass { get; set; }

        [Display(Name = "Weight")]
        public int Weight { get; set; }

        [Display(Name = "Total Flight Hours")]
        public int TotFlightHrs { get; set; }
    }

}
