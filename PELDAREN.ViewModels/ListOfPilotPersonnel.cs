namespace PELDAREN.ViewModels
{
    /// <summary>
    /// is_history has three states: true, false, or null when unset.
    /// </summary>
    public class ListOfPilotPersonnel
    {
        public bool? is_history { get; set; }
    }
}
