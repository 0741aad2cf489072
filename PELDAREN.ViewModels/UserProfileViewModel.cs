namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Adds nothing to UserViewModel and only gives it another name.
    /// </summary>
    public class UserProfileViewModel : UserViewModel
    {
    }
}
