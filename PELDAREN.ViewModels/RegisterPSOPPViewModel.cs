/*
 * Defines two form models for organisation registration. RegisterPSOPP carries the certificate
 * holder's name, premises, description, authorized and nominated staff, and student capacity,
 * along with issue and audit fields. PSPPPPUOrgRegisterViewModel pairs an organisation and its
 * document upload list with a set of short text fields. Both are passive data holders, and the
 * only behaviour is RegisterPSOPP's constructor defaulting is_history to false.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.ComponentModel.DataAnnotations;

namespace PELDAREN.ViewModels
{
    #region Register PSOPP
    public class RegisterPSOPP
    {
        [Display(Name = "Certificated Name")]
        public string Certificated_Name { get; set; }

        [Display(Name = "Location of Premises")]
        public string Location_Premises { get; set; }

        [Display(Name = "A.General Description")]
        public string General_Description { get; set; }

        [Display(Name = "Authorized Person")]
        public string Authorized_Person { get; set; }

        [Display(Name = "THe Following Fulltime employess are nominated for approval")]
        public string Following_Nominated { get; set; }

        /// <summary>
        /// Maximum_Number is a string, so this model accepts any text and declares no numeric or
        /// range check.
        /// </summary>
        [Display(Name = "Maximum number of student expects to teach at any one time")]
        public string Maximum_Number { get; set; }

        /// <summary>
        /// ApplyFormatInEditMode makes edit inputs show issued_date as day, month, four-digit year,
        /// the same as read-only display.
        /// </summary>
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? issued_date { get; set; }
        /// <summary>
        /// These flags and audit fields are nullable, so null means not set rather than false.
        /// </summary>
        public bool? is_history { get; set; }
        public bool? is_active { get; set; }
        public string created_by { get; set; }
        public DateTime? created_date { get; set; }
        public string updated_by { get; set; }
        public DateTime? updated_date { get; set; }
        /// <summary>
        /// A newly constructed instance therefore has is_history false, while is_active stays null.
        /// </summary>
        public RegisterPSOPP()
        {
            this.is_history = false;
        }

    }

    /// <summary>
    /// No constructor creates the organisation or the upload list, so both are null until assigned.
    /// </summary>
    public class PSPPPPUOrgRegisterViewModel
    {
        public List<MstDocUploadViewModel> MstDocUploadViewModel { get; set; }
        public MstOrganizationViewModel MstOrganizationViewModel { get; set; }
        public string application { get; set; }
        /// <summary>
        /// LoP and LoP2 carry the same display label, so on a rendered form they are told apart
        /// only by the field names they bind to.
        /// </summary>
        [Display(Name = "Location Of Premises")]
        public string LoP { get; set; }

        [Display(Name = "Maintenance Training")]
        public string MT { get; set; }

        [Display(Name = "Basic Avionic Maintenance")]
        public string BAM { get; set; }

        [Display(Name = "Aircraft Type Training")]
        public string ATT { get; set; }

        [Display(Name = "Aircraft Equipement Type Training")]
        public string AETT { get; set; }


        [Display(Name = "Location Of Premises")]
        public string LoP2 { get; set; }

        [Display(Name = "Name Of AMTO")]
        public string NoAMTO { get; set; }
        [Display(Name = "DBA")]
        public string DBA { get; set; }
        [Display(Name = "Mailing List")]
        public string MailList { get; set; }
        [Display(Name = "Facility Location")]
        public string FL { get; set; }
    }
    #endregion

}
