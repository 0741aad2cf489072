namespace PELDAREN.ViewModels
{
    /// <summary>
    /// is_history has three states: true, false, or null when unset.
    /// </summary>
    public class ListOfEnginering
    {
        public bool? is_history { get; set; }
    }
}
