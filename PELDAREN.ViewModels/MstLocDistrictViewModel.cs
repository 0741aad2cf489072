/*
 * Holds a district record, and id_state ties each district to its state. The two constructors
 * allow either empty creation or setting all five fields at once.
 */
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstLocDistrictViewModel
    {
        public string id_district { get; set; }
        public string id_state { get; set; }
        public string district_name { get; set; }
        public string district_code { get; set; }
        public string description { get; set; }

        public MstLocDistrictViewModel()
        { }

        /// <summary>
        /// Sets all five fields in argument order, with no null or empty checks.
        /// </summary>
        public MstLocDistrictViewModel(string idDistric, string idState, string name, string code, string desc)
        {
            this.id_district = idDistric;
            this.id_state = idState;
            this.district_name = name;
            this.district_code = code;
            this.description = desc;
        }
    }
}
