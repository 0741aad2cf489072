namespace PELDAREN.Services
{
    /// <summary>
    /// Registered in the Unity container (PELDAREN.Web.UnitySingleton); no caller uses a member yet.
    /// </summary>
    public interface IEmailService
    {
    }
}
