/*
 * Implements IBatchService, which declares no members, so the class holds nothing.
 */
namespace PELDAREN.Services
{
    public class BatchService : IBatchService
    {
    }
}
