/*
 * Declares an empty data-access class with only a parameterless constructor.
 */
using PELDAREN.ViewModels;
using PELDAREN.Models;

namespace PELDAREN.DAL
{
    public class TrxLogLoginDAL
    {

        public TrxLogLoginDAL()
        {
        }

    }
}
