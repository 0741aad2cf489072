/*
 * Prepares the training-center registration form: the Register action copies the query values into
 * a new organization transaction model, loads the matching organization record through
 * MstOrganizationDAL and renders the default view with both.
 */
using PELDAREN.Helpers;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Web;
namespace PELDAREN.Web.Controllers
{
    public class TrainingCenterOrganizationController : Controller
    {

        // GET: TrainingCenterOrganization
        [CustomAuthorize]
        public ActionResult Register(string id_org_certificate, string id_org_type, string id_sop_type, string title_sop_type)
        {
            // The SOP type is fixed to this code whatever the caller passes, so the model never
            // carries another value.
            id_sop_type = "OL01";

            TrainingCenterRegisterViewModel registerViewModel = new TrainingCenterRegisterViewModel();
            registerViewModel.TrxOrganizationViewModel = new TrxOrganizationViewModel();
            registerViewModel.TrxOrganizationViewModel.id_org_certificate = id_org_certificate;
            registerViewModel.TrxOrganizationViewModel.id_org_type = id_org_type;
            registerViewModel.TrxOrganizationViewModel.id_sop_type = id_sop_type;

            // The lookup is keyed by id_org_type.
            registerViewModel.MstOrganizationViewModel = MstOrganizationDAL.GetOrganizationById(id_org_type);

            return View(registerViewModel);
        }
    }
}
