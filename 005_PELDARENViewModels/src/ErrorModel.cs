namespace PELDAREN.ViewModels
{
    public class ErrorModel
    {
    }
}
