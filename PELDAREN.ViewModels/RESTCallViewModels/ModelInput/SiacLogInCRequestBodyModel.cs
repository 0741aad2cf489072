namespace PELDAREN.ViewModels.RESTCallViewModels.ModelInput
{
    /// <summary>
    /// A body with two fields, username and password, both plain strings.
    /// </summary>
    public class SiacLogInCRequestBodyModel
    {
        public string username { get; set; }
        public string password { get; set; }
    }
}
