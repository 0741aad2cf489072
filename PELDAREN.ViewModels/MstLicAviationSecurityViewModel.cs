/*
 * Holds one aviation security entry tied to a license transaction by id_trx_license, with
 * recurrent and expiry dates and two flags. No annotations are set, so the dates render in the
 * current culture's default format. is_history and is_active are independent nullable bools.
 */
namespace PELDAREN.ViewModels
{
    public class MstLicAviationSecurityViewModel
    {
        #region variables
        private string _id_trx_aviation_security;
        private string _id_trx_license;
        private System.DateTime? _recurrent_date;
        private System.DateTime? _expired_date;
        private bool? _is_history;
        private bool? _is_active;

        #endregion

        #region properties
        public string id_trx_aviation_security { get => _id_trx_aviation_security; set => _id_trx_aviation_security = value; }
        public string id_trx_license { get => _id_trx_license; set => _id_trx_license = value; }
        public System.DateTime? recurrent_date { get => _recurrent_date; set => _recurrent_date = value; }
        public System.DateTime? expired_date { get => _expired_date; set => _expired_date = value; }
        public bool? is_history { get => _is_history; set => _is_history = value; }
        public bool? is_active { get => _is_active; set => _is_active = value; }

        #endregion

    }
}
