namespace PELDAREN.ViewModels
{
    /// <summary>
    /// Holds the text of one error message and nothing else.
    /// </summary>
    public class ErrorModel
    {
        public string message { get; set; }
    }
}
