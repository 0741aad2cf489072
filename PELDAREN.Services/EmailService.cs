/*
 * Implements IEmailService, which declares no members, so the class holds nothing.
 */
namespace PELDAREN.Services
{
    public class EmailService : IEmailService
    {
    }
}
