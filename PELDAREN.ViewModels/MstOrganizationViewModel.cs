/*
 * Holds one organization profile made of ids, code and name, address parts, registration numbers,
 * contact details, owner name, registration date and a photo file reference. Every property is a
 * field-backed wrapper with no validation, so any string, including null, is stored as given.
 * Annotations mark id_org as the key and supply display labels for the user-facing fields. The
 * parameterless constructor leaves everything null.
 */
using System;

namespace PELDAREN.ViewModels
{
    public class MstOrganizationViewModel
    {
        private string _idOrg;
        /// <summary>
        /// Key marks id_org as the identifier for annotation-aware tooling.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public string id_org { get { return _idOrg; } set { _idOrg = value; } }

        /// <summary>
        /// Unlike id_org, this id and the other id_ fields below have no annotations, so labels
        /// fall back to the property name.
        /// </summary>
        private string _idTrxOrg;
        public string id_trx_org { get { return _idTrxOrg; } set { _idTrxOrg = value; } }

        /// <summary>
        /// A plain string that is not checked against any other record; null when unset.
        /// </summary>
        private string _idOrgParent;
        public string id_org_parent { get { return _idOrgParent; } set { _idOrgParent = value; } }

        private string _idOrgType;
        public string id_org_type { get { return _idOrgType; } set { _idOrgType = value; } }

        private string _idOrgCertificate;
        public string id_org_certificate { get { return _idOrgCertificate; } set { _idOrgCertificate = value; } }

        private string _idCountry;
        public string id_country { get { return _idCountry; } set { _idCountry = value; } }

        private string _orgCode;
        [System.ComponentModel.DataAnnotations.Display(Name = "Organization Code")]
        public string org_code { get { return _orgCode; } set { _orgCode = value; } }

        private string _orgName;
        [System.ComponentModel.DataAnnotations.Display(Name = "Organization Name")]
        public string org_name { get { return _orgName; } set { _orgName = value; } }

        private string _idVillage;
        public string id_village { get { return _idVillage; } set { _idVillage = value; } }

        private string _address;
        /// <summary>
        /// The label text is used exactly as written, including its trailing space.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Address ")]
        public string address { get { return _address; } set { _address = value; } }

        private string _addressRt;
        /// <summary>
        /// RT and RW are kept as strings, so leading zeros such as 001 survive, and no numeric
        /// check is made.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "RT")]
        public string address_rt { get { return _addressRt; } set { _addressRt = value; } }

        private string _addressRw;
        [System.ComponentModel.DataAnnotations.Display(Name = "RW")]
        public string address_rw { get { return _addressRw; } set { _addressRw = value; } }

        private string _orgNpwpNo;
        /// <summary>
        /// Registration numbers are strings, so separators and leading zeros are kept as typed, and
        /// there is no format validation.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "No NPWP")]
        public string org_npwp_no { get { return _orgNpwpNo; } set { _orgNpwpNo = value; } }

        private string _orgTdpNo;
        [System.ComponentModel.DataAnnotations.Display(Name = "No TDP")]
        public string org_tdp_no { get { return _orgTdpNo; } set { _orgTdpNo = value; } }

        private string _orgPhoneNo;
        /// <summary>
        /// Phone and fax are strings, so a leading plus sign or zero is preserved, and no pattern
        /// is enforced.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Phone")]
        public string org_phone_no { get { return _orgPhoneNo; } set { _orgPhoneNo = value; } }

        private string _orgFaxNo;
        [System.ComponentModel.DataAnnotations.Display(Name = "No Fax")]
        public string org_fax_no { get { return _orgFaxNo; } set { _orgFaxNo = value; } }

        private string _orgWebsite;
        [System.ComponentModel.DataAnnotations.Display(Name = "Website")]
        public string org_website { get { return _orgWebsite; } set { _orgWebsite = value; } }

        private string _ownerFullname;
        [System.ComponentModel.DataAnnotations.Display(Name = "Owner Full Name")]
        public string owner_fullname { get { return _ownerFullname; } set { _ownerFullname = value; } }

        private Nullable<DateTime> _registrationDate;
        /// <summary>
        /// This field has a label but no DisplayFormat, so it renders in the default culture
        /// format, unlike the certificate dates elsewhere.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Registration Date")]
        public Nullable<DateTime> registration_date { get { return _registrationDate; } set { _registrationDate = value; } }

        private string _photoFile;
        /// <summary>
        /// Holds only a string reference with no Display label. Nothing here reads or checks the
        /// file.
        /// </summary>
        public string photo_file { get { return _photoFile; } set { _photoFile = value; } }

        public MstOrganizationViewModel()
        {
        }
    }
}
