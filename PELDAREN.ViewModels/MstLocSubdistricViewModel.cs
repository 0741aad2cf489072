/*
 * Holds one subdistrict record as five string properties over private fields, with no validation
 * or conversion, so any value including null is kept as given. The class name and the constructor
 * parameter names are spelled as they stand. An instance is built either empty, with all
 * properties null, or fully through the five-argument constructor.
 */
using System.Web;

namespace PELDAREN.ViewModels
{
    public class MstLocSubdistricViewModel
    {
        private string _idSubdist;
        private string _idDistrict;
        private string _subdistName;
        private string _subdistCode;
        private string _description;

        public string id_subdist
        {
            get { return _idSubdist; }
            set { _idSubdist = value; }
        }

        public string id_district
        {
            get { return _idDistrict; }
            set { _idDistrict = value; }
        }

        public string subdist_name
        {
            get { return _subdistName; }
            set { _subdistName = value; }
        }

        public string subdist_code
        {
            get { return _subdistCode; }
            set { _subdistCode = value; }
        }

        public string description
        {
            get { return _description; }
            set { _description = value; }
        }


        public MstLocSubdistricViewModel()
        {
        }

        /// <summary>
        /// The order is subdistrict id, district id, name, code, description. Because every
        /// argument is a string, swapping two of them still compiles.
        /// </summary>
        public MstLocSubdistricViewModel(string idsubdist, string idDistric, string name, string code, string desc)
        {
            id_subdist = idsubdist;
            id_district = idDistric;
            subdist_name = name;
            subdist_code = code;
            description = desc;
        }
    }
}
