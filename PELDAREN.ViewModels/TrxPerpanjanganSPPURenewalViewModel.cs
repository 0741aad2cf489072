/*
 * Groups form data into section objects: application information, aircraft information, AOI, ToP
 * and certification. Alongside these it holds a manufacturer view model, a few identifier strings,
 * type-rating and category-rating lists and a document-upload list. Each section and list is a
 * field-backed property with no logic, so all start null and must be assigned before a view reads
 * their members. PerpanjanganSPPURenewalApplicationInformation, the section type defined at the
 * end, holds only a name and an address.
 */
using System.Collections.Generic;

namespace PELDAREN.ViewModels
{
    public class PerpanjanganSPPURenewalViewModel
    {
        private PerpanjanganSPPURenewalApplicationInformation perpanjanganSPPURenewalApplicationInformation;
        /// <summary>
        /// The property name PerpanjanganAppInf, not the field name, is the prefix model binding
        /// uses, so posted inputs must be named like PerpanjanganAppInf.Name.
        /// </summary>
        public PerpanjanganSPPURenewalApplicationInformation PerpanjanganAppInf
        {
            get { return perpanjanganSPPURenewalApplicationInformation; }
            set { perpanjanganSPPURenewalApplicationInformation = value; }
        }

        private PerpanjanganSPPURenewalAircraftInformation perpanjanganSPPURenewalAircraftInformation;
        public PerpanjanganSPPURenewalAircraftInformation PerpanjanganAircraftInf
        {
            get { return perpanjanganSPPURenewalAircraftInformation; }
            set { perpanjanganSPPURenewalAircraftInformation = value; }
        }

        private PerpanjanganSPPURenewalAOI perpanjanganSPPURenewalAOI;
        public PerpanjanganSPPURenewalAOI PerpanjanganAOI
        {
            get { return perpanjanganSPPURenewalAOI; }
            set { perpanjanganSPPURenewalAOI = value; }
        }

        private PerpanjanganSPPURenewalToP perpanjanganSPPURenewalToP;
        public PerpanjanganSPPURenewalToP PerpanjanganToP
        {
            get { return perpanjanganSPPURenewalToP; }
            set { perpanjanganSPPURenewalToP = value; }
        }

        private PerpanjanganSPPURenewalCertification perpanjanganSPPURenewalCertification;
        public PerpanjanganSPPURenewalCertification PerpanjanganCertification
        {
            get { return perpanjanganSPPURenewalCertification; }
            set { perpanjanganSPPURenewalCertification = value; }
        }

        /// <summary>
        /// Null until set, so a view reading manufacturer details must check it first.
        /// </summary>
        private MstManufacturerViewModel mstManufacturerViewModel;
        public MstManufacturerViewModel MstManufacturerViewModel
        {
            get { return mstManufacturerViewModel; }
            set { mstManufacturerViewModel = value; }
        }

        /// <summary>
        /// Identifiers are strings, so an empty value arrives as null or empty text rather than a
        /// numeric default.
        /// </summary>
        public string id_trx_aircraft { get; set; }
        public string id_aircraft_certificate { get; set; }
        /// <summary>
        /// applicant_name and applicant_addres sit at the top level as well as in
        /// PerpanjanganAppInf's Name and Address; nothing here copies values between them.
        /// </summary>
        public string applicant_name { get; set; }
        public string applicant_addres { get; set; }
        public string id_aircraft_model { get; set; }

        /// <summary>
        /// The type-rating and category-rating lists are independent and both null until assigned.
        /// </summary>
        private List<TrxLicAircraftTypeRatingViewModel> trxLicAircraftTypeRatingViewModel;
        public List<TrxLicAircraftTypeRatingViewModel> TrxLicAircraftTypeRatingViewModel
        {
            get { return trxLicAircraftTypeRatingViewModel; }
            set { trxLicAircraftTypeRatingViewModel = value; }
        }

        private List<TrxLicAircraftCategoryRatingViewModel> trxLicAircraftCategoryRatingViewModel;
        public List<TrxLicAircraftCategoryRatingViewModel> TrxLicAircraftCategoryRatingViewModel
        {
            get { return trxLicAircraftCategoryRatingViewModel; }
            set { trxLicAircraftCategoryRatingViewModel = value; }
        }

        /// <summary>
        /// Null until assigned, like the other lists in this class.
        /// </summary>
        private List<MstDocUploadViewModel> mstDocUploadViewModel;
        public List<MstDocUploadViewModel> MstDocUploadViewModel
        {
            get { return mstDocUploadViewModel; }
            set { mstDocUploadViewModel = value; }
        }
    }

    /// <summary>
    /// The only section type defined here; both properties are free-text strings with no Display
    /// labels.
    /// </summary>
    public class PerpanjanganSPPURenewalApplicationInformation
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }
}
