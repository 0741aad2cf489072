using PELDAREN.Models;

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
