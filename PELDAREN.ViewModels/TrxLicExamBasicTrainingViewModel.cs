/*
 * Flat record of one basic-training entry linked to a license through id_trx_license. It holds
 * school, place, duration, year and result as strings, history and active flags, and audit fields.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class TrxLicExamBasicTrainingViewModel
    {
        public string id_trx_exam_basic_training { get; set; }
        public string id_trx_license { get; set; }
        public string id_type_basic_training { get; set; }
        public string id_type_basic_training_value { get; set; }
        public string name_of_school { get; set; }
        public string place_of_school { get; set; }
        public string duration_training { get; set; }
        public string year_training { get; set; }
        public string result_training { get; set; }
        public bool is_history { get; set; }
        public bool is_active { get; set; }
        public string created_by { get; set; }
        /// <summary>
        /// Nullable, so an unset date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }
    }
}
