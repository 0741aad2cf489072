/*
 * Links an exam group to a license record through their id strings, with references to both
 * objects.
 */
namespace PELDAREN.Models
{
    public partial class t_trx_group_exam_dtl
    {
        public string id_group_exam_dtl { get; set; }
        public string id_group_exam { get; set; }
        public string id_trx_license { get; set; }
    
        public virtual t_trx_group_exam t_trx_group_exam { get; set; }
        public virtual t_trx_license t_trx_license { get; set; }
    }
}
