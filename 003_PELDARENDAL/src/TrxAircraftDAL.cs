using PELDAREN.ViewModels;
using PELDAREN.Models;


namespace PELDAREN.DAL
{
    /// <summary>
    /// Holds no members; nothing reads aircraft records through it.
    /// </summary>
    public class TrxAircraftDAL
    {
    }
}
