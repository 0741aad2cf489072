namespace PELDAREN.ViewModels.RESTCallViewModels.ModelOutput
{
    /// <summary>
    /// The user directory's (SIAC) answer to a sign-in: whether the user name and password are authentic, and the
    /// user's e-mail address there.
    /// </summary>
    public class SiacLogInCResponseBodyModel
    {
        public bool authentic { get; set; }
        public string mail { get; set; }
    }
}
