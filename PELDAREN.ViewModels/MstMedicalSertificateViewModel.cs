/*
 * Holds one medical certificate record tied to a license transaction id. It carries a certificate
 * number, a validity period as two nullable dates, history and active flags, and created/updated
 * audit fields. Every property is a plain field wrapper with no checks, and the only constructor
 * leaves everything null. The two period dates carry formatting annotations, so their display and
 * edit rendering is day first.
 */
using System;
using System.Web;

namespace PELDAREN.ViewModels
{
    public class MstMedicalSertificateViewModel
    {
        private string _idTrxLicMedCerti;
        public string id_trx_lic_med_certi
        {
            get { return _idTrxLicMedCerti; }
            set { _idTrxLicMedCerti = value; }
        }
        private string _idTrxLicense;
        public string id_trx_license
        {
            get { return _idTrxLicense; }
            set { _idTrxLicense = value; }
        }
        private string _medCertiNo;
        public string med_certi_no
        {
            get { return _medCertiNo; }
            set { _medCertiNo = value; }
        }
        /// <summary>
        /// Nullable: a certificate with no start date keeps null, not DateTime.MinValue.
        /// </summary>
        private DateTime? _fromDate;
        /// <summary>
        /// DataType hints a date-time editor. DisplayFormat renders the value as two-digit day,
        /// two-digit month and four-digit year. Because ApplyFormatInEditMode is true, edit fields
        /// use the same format, and any time part is not shown.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
        [System.ComponentModel.DataAnnotations.DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? from_date
        {
            get { return _fromDate; }
            set { _fromDate = value; }
        }
        private DateTime? _untilDate;
        /// <summary>
        /// The same formatting as from_date applies, so both ends of the period display alike. No
        /// check ensures until_date falls after from_date.
        /// </summary>
        [System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.DateTime)]
        [System.ComponentModel.DataAnnotations.DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? until_date
        {
            get { return _untilDate; }
            set { _untilDate = value; }
        }
        /// <summary>
        /// Nullable bool, so null, false and true are three distinct states.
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
        private string _createdBy;
        public string created_by
        {
            get { return _createdBy; }
            set { _createdBy = value; }
        }
        /// <summary>
        /// The audit date has no DisplayFormat, so it renders in the default culture format, unlike
        /// the two period dates.
        /// </summary>
        private DateTime? _createdDate;
        public DateTime? created_date
        {
            get { return _createdDate; }
            set { _createdDate = value; }
        }
        private string _updatedBy;
        public string updated_by
        {
            get { return _updatedBy; }
            set { _updatedBy = value; }
        }
        private DateTime? _updatedDate;
        public DateTime? updated_date
        {
            get { return _updatedDate; }
            set { _updatedDate = value; }
        }

        public MstMedicalSertificateViewModel()
        {
        }
    }

}
