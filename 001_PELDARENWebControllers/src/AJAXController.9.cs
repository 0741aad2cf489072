using System.Web.Mvc;

namespace PELDAREN.Web.Controllers
{
    public partial class AJAXController : Controller
    {
    }
}
