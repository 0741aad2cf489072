/*
 * Holds one PPC type-rating entry: an id, a rating, an aircraft or simulator, check and expiry
 * dates, and a PIC position. All are strings over private fields with no annotations or
 * validation. The six-argument constructor fills every property in parameter order, and the
 * parameterless one leaves all null.
 */
namespace PELDAREN.ViewModels
{
    public class MstPPCTypeRattingViewModel
    {
        private string _idPpcRatting;
        public string id_ppc_ratting
        {
            get { return _idPpcRatting; }
            set { _idPpcRatting = value; }
        }
        private string _typeRatting;
        public string type_ratting
        {
            get { return _typeRatting; }
            set { _typeRatting = value; }
        }
        private string _aircraftSim;
        public string aircraft_sim
        {
            get { return _aircraftSim; }
            set { _aircraftSim = value; }
        }
        /// <summary>
        /// Check and expiry dates are strings, not DateTime, so nothing parses or validates them.
        /// Comparing or sorting them as dates requires parsing by the caller.
        /// </summary>
        private string _checkDate;
        public string check_date
        {
            get { return _checkDate; }
            set { _checkDate = value; }
        }
        private string _expireDate;
        public string expire_date
        {
            get { return _expireDate; }
            set { _expireDate = value; }
        }
        private string _positionPic;
        public string position_pic
        {
            get { return _positionPic; }
            set { _positionPic = value; }
        }

        public MstPPCTypeRattingViewModel()
        {
        }
        /// <summary>
        /// The order is id, rating, aircraft/sim, check date, expiry date, PIC. All arguments are
        /// strings, so a swapped check and expiry date would still compile.
        /// </summary>
        public MstPPCTypeRattingViewModel(string id, string typerating, string aircraftsim, string checkdate, string expiredate, string pic)
        {
            id_ppc_ratting = id;
            type_ratting = typerating;
            aircraft_sim = aircraftsim;
            check_date = checkdate;
            expire_date = expiredate;
            position_pic = pic;
        }
    }
}
