/*
 * Holds the ids and names of a logged-in user, their organization, role and approval entry, all as
 * strings, with no behavior.
 */
using System.Web;

namespace PELDAREN.ViewModels
{
    public class SessionLoginViewModel
    {
        public string id { get; set; }
        public string id_user { get; set; }
        public string username { get; set; }
        public string id_org { get; set; }
        public string org_name { get; set; }
        public string id_role { get; set; }
        public string role_nm { get; set; }
        public string id_approval { get; set; }
        public string approval_code { get; set; }
    }
}
