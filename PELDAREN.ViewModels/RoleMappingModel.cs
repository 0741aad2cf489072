using System;

namespace PELDAREN.ViewModels
{
    /// <summary>
    /// RoleId is a Guid, while OrgId is kept as a string.
    /// </summary>
    public class RoleMappingModel
    {
        public Guid RoleId { get; set; }
        public string RoleName { get; set; }
        public string OrgId { get; set; }
        public string OrgName { get; set; }
    }
}
