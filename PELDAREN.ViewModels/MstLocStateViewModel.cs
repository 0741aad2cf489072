/*
 * Holds one state record as five string properties, each backed by a private field with no checks
 * or conversion, so null, empty or untrimmed values are stored exactly as given. The parameterless
 * constructor leaves every property null so values can be filled in later. The five-argument
 * constructor fills all of them through the setters.
 */
using System.Web;

namespace PELDAREN.ViewModels
{
    public class MstLocStateViewModel
    {
        private string _idState;
        private string _idCountry;
        private string _stateName;
        private string _stateCode;
        private string _description;

        public string id_state
        {
            get { return _idState; }
            set { _idState = value; }
        }

        public string id_country
        {
            get { return _idCountry; }
            set { _idCountry = value; }
        }

        public string state_name
        {
            get { return _stateName; }
            set { _stateName = value; }
        }

        public string state_code
        {
            get { return _stateCode; }
            set { _stateCode = value; }
        }

        public string description
        {
            get { return _description; }
            set { _description = value; }
        }

        public MstLocStateViewModel()
        {
        }

        /// <summary>
        /// All five parameters are strings, so the compiler will not catch arguments passed in the
        /// wrong order. The order is state id, country id, name, code, description.
        /// </summary>
        public MstLocStateViewModel(string idState, string idCountry, string name, string code, string desc)
        {
            id_state = idState;
            id_country = idCountry;
            state_name = name;
            state_code = code;
            description = desc;
        }

    }
}
