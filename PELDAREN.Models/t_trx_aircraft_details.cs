/*
 * Holds details for one aircraft transaction: description, weights, engine, powerplan and
 * propeller maker fields, seats, pilots, endurance, flight hours, passengers and
 * state_operating_his_ownership, with an active flag, audit fields and a reference to the
 * transaction.
 */
namespace PELDAREN.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class t_trx_aircraft_details
    {
        public string id_trx_aircraft_details { get; set; }
        public string id_trx_aircraft { get; set; }
        public string aircraft_description { get; set; }
        /// <summary>
        /// aircraft_weight is a nullable int while max_landing_weight and max_takeoff_weight are
        /// strings, so comparing weights means parsing those two first; none of them carries a unit
        /// here.
        /// </summary>
        public Nullable<int> aircraft_weight { get; set; }
        public string engine_manufacture_name { get; set; }
        public string engine_type_manufacture_name { get; set; }
        /// <summary>
        /// Free text rather than a number or TimeSpan, so its format is not checked here.
        /// </summary>
        public string flight_endurance { get; set; }
        public string max_landing_weight { get; set; }
        public string max_takeoff_weight { get; set; }
        public Nullable<int> min_amount_pilot { get; set; }
        public Nullable<int> number_of_seats { get; set; }
        public string powerplan_manufacture { get; set; }
        public string propeller_manufacture { get; set; }
        public string propeller_number { get; set; }
        public string propeller_type_manufacture_name { get; set; }
        public string state_operating_his_ownership { get; set; }
        /// <summary>
        /// These counts are nullable ints, so null stays distinct from 0 and sums or comparisons
        /// must decide how to treat it.
        /// </summary>
        public Nullable<int> total_engine { get; set; }
        public Nullable<int> total_flight_hours { get; set; }
        public Nullable<int> total_passanger { get; set; }
        public Nullable<bool> is_active { get; set; }
        public string created_by { get; set; }
        public Nullable<System.DateTime> created_date { get; set; }
        public string updated_by { get; set; }
        public Nullable<System.DateTime> updated_date { get; set; }
    
        public virtual t_trx_aircraft t_trx_aircraft { get; set; }
    }
}
