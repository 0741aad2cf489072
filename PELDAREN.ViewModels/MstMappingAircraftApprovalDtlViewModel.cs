/*
 * Represents one detail row under an aircraft approval mapping. It links an approval group to its
 * parent mapping through id_mst_mapping_aircraft_approval and carries audit fields, candidate
 * users, a chosen user id and the related approval record.
 */
using System;
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class MstMappingAircraftApprovalDtlViewModel
    {
        public Guid id_mst_map_aircraft_app_dtl { get; set; }

        public Guid id_mst_mapping_aircraft_approval { get; set; }

        public string id_approval_group { get; set; }

        public bool is_approved { get; set; }

        /// <summary>
        /// Nullable, unlike is_approved, so a missing value stays null instead of defaulting to
        /// false.
        /// </summary>
        public bool? is_active { get; set; }

        public string created_by { get; set; }

        public DateTime? created_date { get; set; }

        public string updated_by { get; set; }

        public DateTime? updated_date { get; set; }

        public string group_code { get; set; }

        public string group_name { get; set; }

        public string chosed_id_user { get; set; }

        public List<MstUserViewModel> MstUserViewModel { get; set; }

        public TrxAircraftApprovalViewModel TrxAircraftApprovalViewModel { get; set; }
    }
}
