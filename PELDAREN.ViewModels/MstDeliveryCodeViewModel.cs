/*
 * Pairs an applicant id with an embedded applicant model. The two are set independently, so
 * nothing keeps id_applicant equal to Applicant.id_applicant.
 */
namespace PELDAREN.ViewModels
{
    public class MstDeliveryCodeViewModel
    {
        #region variables

        private string _id_applicant;
        private MstApplicantViewModel _Applicant;

        #endregion

        #region properties

        public string id_applicant { get => _id_applicant; set => _id_applicant = value; }
        public MstApplicantViewModel Applicant { get => _Applicant; set => _Applicant = value; }

        #endregion

    }
}
