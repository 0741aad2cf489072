/*
 * Carries one aircraft transaction row for a workflow selection list: its identifiers,
 * registration number, organization and SOP names, and the URL of its form.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class SpWfSelectTrxAircraftViewModel
    {
        public string id_trx_aircraft { get; set; }
        public DateTime? created_date { get; set; }
        public string aircraft_registration_number { get; set; }
        public string org_name { get; set; }
        public string sop_name { get; set; }
        public string FormUrl { get; set; }
    }
}
