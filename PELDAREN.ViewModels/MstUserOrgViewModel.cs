namespace PELDAREN.ViewModels
{
    /// <summary>
    /// id_user_group is a non-nullable int, so it defaults to 0.
    /// </summary>
    public class MstUserOrgViewModel
    {
        public int id_user_group { get; set; }
    }
}
