using PELDAREN.Helpers.Extentions;
using PELDAREN.Models;
using PELDAREN.ViewModels.SOPManagementViewModels;
using PELDAREN.ViewModels.VesselReportingViewModels;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Holds no state; instances carry no data between calls.
    /// </summary>
    public class SOPManagemenDAL
    {
        /// <summary>
        /// The constructor takes no arguments and does nothing.
        /// </summary>
        public SOPManagemenDAL()
        {
          
        }
    }
}
