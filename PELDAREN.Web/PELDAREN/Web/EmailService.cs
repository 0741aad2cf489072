using System.Threading.Tasks;
using Microsoft.AspNet.Identity;
using System.Net.Mail;


namespace PELDAREN.Web
{
    public class EmailService : IIdentityMessageService
    {
        /// <summary>
        /// Returns an already completed task, so callers awaiting it continue at once.
        /// </summary>
        public Task SendAsync(IdentityMessage message)
        {
            return Task.FromResult(0);
        }       
    }

    public class SmsService : IIdentityMessageService
    {
        public Task SendAsync(IdentityMessage message)
        {
            // Plug in your SMS service here to send a text message.
            return Task.FromResult(0);
        }
    }
}
