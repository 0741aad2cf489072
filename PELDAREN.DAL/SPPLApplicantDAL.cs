/*
 * A static factory returns a newly constructed SPPLRegisterFormViewModel holding default values.
 */
using PELDAREN.ViewModels;
using PELDAREN.Models;
using Newtonsoft.Json;

 

namespace PELDAREN.DAL
{
    public class SPPLApplicantDAL
    {
        
        public static SPPLRegisterFormViewModel CreateObject(MstMappingSopViewModel CurrentSopRegister)
        {
            // Each call builds its own instance, so callers never share form state.
            SPPLRegisterFormViewModel data = new SPPLRegisterFormViewModel();
             
            return data;
        }


    }
}
