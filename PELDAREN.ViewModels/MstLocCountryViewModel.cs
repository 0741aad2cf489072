/*
 * Holds a country record with its id, name, code and description.
 */
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class MstLocCountryViewModel
    {
        public string id_country { get; set; }
        public string country_name { get; set; }
        public string country_code { get; set; }
        public string description { get; set; }

        /// <summary>
        /// Declaring the four-argument constructor removes the implicit parameterless one. This
        /// empty constructor keeps argument-free creation and object initializers working.
        /// </summary>
        public MstLocCountryViewModel()
        { }

        public MstLocCountryViewModel(string id, string name, string code, string desc)
        {
            this.id_country = id;
            this.country_name = name;
            this.country_code = code;
            this.description = desc;
        }
    }
}
