/*
 * Carries an SPL registration form: the license fields inherited from TrxLicenseViewModel, plus
 * the applicant, the certificates and a list of document upload slots. Each MstDocUploadViewModel
 * describes one required or optional document category and, once a file is chosen, its name,
 * bytes, size and audit fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    public class SPLRegisterFormViewModel : TrxLicenseViewModel
    {
        /// <summary>
        /// Marked as the key of this form model for consumers that read data annotations.
        /// </summary>
        [Key]
        public string Id { get; set; }

        public MstApplicantViewModel Applicant { get; set; }
        public TrxLicMedicalCertificateViewModel TrxLicMedicalCertificateViewModel { get; set; }
        public TrxLicToeflCertificateViewModel TrxLicToeflCertificateViewModel { get; set; }
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
    }

    public class MstDocUploadViewModel
    {
        /// <summary>
        /// Empty constructor so that model binders and serializers can create an instance and then
        /// fill its properties one by one.
        /// </summary>
        public MstDocUploadViewModel(){

        }
        /// <summary>
        /// Builds a slot from a document category: only the category id, label, mandatory flag and
        /// display order are set, so the file fields stay null until an upload fills them.
        /// </summary>
        public MstDocUploadViewModel(string id, string label, bool vmadatory, int vorder)
        {
            id_doc_category = id;
            label_name = label;
            is_mandatory = vmadatory;
            order_doc = vorder;
        }

        public string id_doc_category { get; set; }

        public string label_name { get; set; }

        public string file_name { get; set; }

        public bool is_mandatory { get; set; }

        public int order_doc { get; set; }

        public string doc_remark { get; set; }

        public string doc_remark_log { get; set; }

        public string id_trx_uploaded_doc { get; set; }

        public string id_trx_license { get; set; }

        public string doc_file_name { get; set; }

        public string doc_file_extension { get; set; }

        public byte[] doc_file_data { get; set; }

        public Nullable<int> doc_file_size { get; set; }

        public Nullable<bool> is_history { get; set; }

        public Nullable<bool> is_satisfied { get; set; }

        public Nullable<bool> is_active { get; set; }

        public string created_by { get; set; }

        public Nullable<System.DateTime> created_date { get; set; }

        public string updated_by { get; set; }

        public Nullable<System.DateTime> updated_date { get; set; }
        public string kode { get; set; }
        public string url_file { get; set; }
        public string file_name_on_disk { get; set; }
    }
}
