/*
 * Holds one static Unity container that maps the batch, report, email and notification service
 * interfaces to their concrete classes, set up once by the static constructor before first use.
 */
using PELDAREN.Services;
using Unity;
using System.Web;

namespace PELDAREN.Web
{
    public class UnitySingleton
    {
        public static readonly UnityContainer Container = new UnityContainer();
        static UnitySingleton()
        {
            Container = new UnityContainer();
            Container.RegisterType<IBatchService, BatchService>();
            Container.RegisterType<IReportService, ReportService>();
            Container.RegisterType<IEmailService, Services.EmailService>();
            Container.RegisterType<INotifService, NotifService>();
        }
    }
}
