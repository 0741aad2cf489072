/*
 * Declares SpGenerateNewRegistrationNumberDAL, a class with no members or behavior.
 */
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.ViewModels;

namespace PELDAREN.DAL
{
    public class SpGenerateNewRegistrationNumberDAL
    {
    }
}
