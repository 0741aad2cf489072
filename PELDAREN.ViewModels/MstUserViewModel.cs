using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// User row in which every field is a string except created_date, which is a nullable DateTime.
    /// </summary>
    public class MstUserViewModel
    {
        public string id_user { get; set; }
        public string fullname { get; set; }
        public string emp_no { get; set; }
        public string email_address { get; set; }
        public string phone_no { get; set; }
        public string id_org_type { get; set; }
        public string org_name { get; set; }
        public string username { get; set; }
        public string license_name { get; set; }
        public DateTime? created_date { get; set; }
    }
}
