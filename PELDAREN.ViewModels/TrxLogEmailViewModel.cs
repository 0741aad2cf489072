namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Carries only remark, which is a single text field.
    /// </summary>
    public class TrxLogEmailViewModel
    {
        public string remark { get; set; }
    }
}
