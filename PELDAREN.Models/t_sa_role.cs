/*
 * Pairs a Guid id with a role name; nothing else is stored.
 */
namespace PELDAREN.Models
{
    using System;
    
    public partial class t_sa_role
    {
        public System.Guid id { get; set; }
        public string role_name { get; set; }
    }
}
