/*
 * Describes one approval mapping for an id_sop_type_aircarft and approval group, with audit
 * fields, group code and name, an integer disposition and its nested detail rows.
 */
using System;
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class MstMappingAircraftApprovalViewModel
    {
        public Guid id_mst_mapping_aircraft_approval { get; set; }

        /// <summary>
        /// Spelled aircarft here but aircraft on TrxAircraftViewModel, so code matching the two
        /// must name each property exactly.
        /// </summary>
        public string id_sop_type_aircarft { get; set; }

        public string id_approval_group { get; set; }

        public bool? is_active { get; set; }

        public string created_by { get; set; }

        public DateTime? created_date { get; set; }

        public string updated_by { get; set; }

        public DateTime? updated_date { get; set; }

        public string group_code { get; set; }

        public string group_name { get; set; }

        /// <summary>
        /// A non-nullable int, so an unset value reads as 0.
        /// </summary>
        public int disposition { get; set; }

        public List<MstMappingAircraftApprovalDtlViewModel> MstMappingAircraftApprovalDtlViewModel { get; set; }
    }
}
