namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Carries only field_desc, which is a single text value.
    /// </summary>
    public class RequirementFlyingPrivilegesViewModel
    {
        public string field_desc { get; set; }
    }
}
