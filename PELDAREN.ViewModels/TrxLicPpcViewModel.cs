using System;

namespace PELDAREN.ViewModels
{
    public class TrxLicPpcViewModel
    {
        /// <summary>
        /// Kept alongside the two-argument constructor, because model binding and object
        /// initialisers need a parameterless one.
        /// </summary>
        public TrxLicPpcViewModel()
        {
        }

        /// <summary>
        /// Fills only the rating id and name, and every other field stays null.
        /// </summary>
        public TrxLicPpcViewModel(string id_type_rating, string type_rating_name)
        {
            id_ppc_type_rating = id_type_rating;
            ppc_type_rating = type_rating_name;
        }

        public string id_trx_lic_ppc { get; set; }
        public string id_ppc_type_rating { get; set; }
        public string ppc_type_rating { get; set; }
        public string id_air_sim_type { get; set; }
        public DateTime? checked_date { get; set; }
        public DateTime? expired_date { get; set; }
        public string ppc_pic { get; set; }
        public bool? is_history { get; set; }
    }
}
