/*
 * Declares a Web API controller with only an empty parameterless constructor, so it has no actions
 * to route and holds no state.
 */
using Microsoft.Owin.Security;
using PELDAREN.Models;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using PELDAREN.Services;
using PELDAREN.ViewModels;
using System.Web.Hosting;
using System.Web.Http;

namespace PELDAREN.Web.Controllers
{
    public class PaymentController : ApiController
    {

        public PaymentController()
        {

        }
    }
}
