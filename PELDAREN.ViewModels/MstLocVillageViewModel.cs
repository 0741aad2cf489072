/*
 * Holds one village record as six string properties over private fields, with no checks, so null
 * or empty values pass through unchanged. There are two filling constructors, and they differ only
 * in postal_code. The five-argument one leaves it null, while the six-argument one sets it from a
 * trailing extra argument. Callers that need a postal code must use the longer overload or set the
 * property afterwards.
 */
using System.Web;

namespace PELDAREN.ViewModels
{
    public class MstLocVillageViewModel
    {
        private string _idVillage;
        private string _idSubdist;
        private string _villageName;
        private string _villageCode;
        /// <summary>
        /// Stays null unless the six-argument constructor or the setter assigns it.
        /// </summary>
        private string _postalCode;
        private string _description;

        public string id_village
        {
            get { return _idVillage; }
            set { _idVillage = value; }
        }

        public string id_subdist
        {
            get { return _idSubdist; }
            set { _idSubdist = value; }
        }

        public string village_name
        {
            get { return _villageName; }
            set { _villageName = value; }
        }

        public string village_code
        {
            get { return _villageCode; }
            set { _villageCode = value; }
        }

        public string postal_code
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }

        public string description
        {
            get { return _description; }
            set { _description = value; }
        }


        public MstLocVillageViewModel()
        {
        }

        /// <summary>
        /// Sets every property except postal_code, which keeps its default of null.
        /// </summary>
        public MstLocVillageViewModel(string idVillage, string idSubdist, string name, string code, string desc)
        {
            id_village = idVillage;
            id_subdist = idSubdist;
            village_name = name;
            village_code = code;
            description = desc;
        }

        /// <summary>
        /// posCode comes last, after desc, not next to the village code. The first five arguments
        /// keep the same order as in the shorter overload.
        /// </summary>
        public MstLocVillageViewModel(string idVillage, string idSubdist, string name, string code, string desc, string posCode)
        {
            id_village = idVillage;
            id_subdist = idSubdist;
            village_name = name;
            village_code = code;
            description = desc;
            postal_code = posCode;
        }
    }
}
