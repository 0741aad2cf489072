/*
 * Declares a data-access class whose only member is an empty parameterless constructor.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;

namespace PELDAREN.DAL
{
    public class MstOrganizationDocumentDAL
    {
        #region ...Constructors...

        public MstOrganizationDocumentDAL()
        { }


        #endregion
    }
}
