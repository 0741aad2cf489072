/*
 * Implements IReportService, which declares no members, so the class holds nothing.
 */
namespace PELDAREN.Services
{
    public class ReportService : IReportService
    {
    }
}
