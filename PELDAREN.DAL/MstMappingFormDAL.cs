using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.Linq;

namespace PELDAREN.DAL
{
    public class MstMappingFormDAL
    {
        /// <summary>
        /// The active register form of an SOP type (its controller and action); the form is mapped
        /// to the SOP type's entry in the licence hierarchy. Null when the SOP type has none.
        /// </summary>
        public static MstMappingFormViewModel GetMstMappingFormByIdSopType(string id_sop_type)
        {
            using (var db = new DbEntities())
            {
                return (from f in db.t_mst_mapping_form
                        join s in db.t_mst_hl_sop_type on f.id_hl_sop_type equals s.id_hl_sop_type
                        where s.id_sop_type == id_sop_type && f.is_active == true
                        select new MstMappingFormViewModel
                        {
                            id_form = f.id_form,
                            id_hl_sop_type = f.id_hl_sop_type,
                            form_activity_wf = f.form_activity_wf,
                            form_name = f.form_name,
                            form_title = f.form_title,
                            form_controller = f.form_controller,
                            form_action = f.form_action,
                            is_active = f.is_active,
                            created_by = f.created_by,
                            created_date = f.created_date,
                            updated_by = f.updated_by,
                            updated_date = f.updated_date
                        }).FirstOrDefault();
            }
        }
    }
}
