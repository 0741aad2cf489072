/*
 * Holds one TOEFL certificate record linked to a license transaction id, with a certificate
 * number, a test score and history/active flags. The number and the score are marked Required, so
 * annotation-based validation rejects a record missing either. The constructor leaves everything
 * null.
 */
using System.Web;

namespace PELDAREN.ViewModels
{
    public class MstToeflSertificateViewModel
    {
        private string _idTrxLicToefl;
        public string id_trx_lic_toefl
        {
            get { return _idTrxLicToefl; }
            set { _idTrxLicToefl = value; }
        }
        private string _idTrxLicense;
        public string id_trx_license
        {
            get { return _idTrxLicense; }
            set { _idTrxLicense = value; }
        }
        private string _toeflCertiNo;
        /// <summary>
        /// Required rejects null, empty or whitespace-only numbers when validation runs.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public string toefl_certi_no
        {
            get { return _toeflCertiNo; }
            set { _toeflCertiNo = value; }
        }
        /// <summary>
        /// Nullable int with Required: a missing score fails validation. There is no range
        /// attribute, so 0 or a negative score passes.
        /// </summary>
        private int? _toeflTestScore;
        [System.ComponentModel.DataAnnotations.Required]
        public int? toefl_test_score
        {
            get { return _toeflTestScore; }
            set { _toeflTestScore = value; }
        }
        /// <summary>
        /// Nullable flags: null is kept apart from false.
        /// </summary>
        private bool? _isHistory;
        public bool? is_history
        {
            get { return _isHistory; }
            set { _isHistory = value; }
        }
        private bool? _isActive;
        public bool? is_active
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        public MstToeflSertificateViewModel()
        {
        }
    }

}
