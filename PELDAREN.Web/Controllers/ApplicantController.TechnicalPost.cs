/*
 * Accepts a posted technical applicant form from signed-in users, rejecting requests without a
 * valid anti-forgery token, and answers with a view.
 */
using System.Web.Mvc;
using System.Threading.Tasks;
using System.Web;
using PELDAREN.DAL;
using PELDAREN.ViewModels;

namespace PELDAREN.Web.Controllers
{
    [Authorize]
    public partial class ApplicantController : Controller
    {
        #region "Technical"
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Technical(MstApplicantTechnicalFormViewModel model)
        {                        
            // With no view name given, MVC renders the view matching the action, Technical.
            return View();
        }
        #endregion
    }
}
