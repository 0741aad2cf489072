/*
 * Declares SPLApplicantDAL, a class with no members and no behavior.
 */
using PELDAREN.ViewModels;
using System.Data.SqlClient;
using System.Web;
using PELDAREN.Models;
using System.Data.Entity;

namespace PELDAREN.DAL
{
    public class SPLApplicantDAL
    {
        
    }
}
