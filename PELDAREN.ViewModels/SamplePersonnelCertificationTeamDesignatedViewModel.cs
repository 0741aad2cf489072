/*
 * A plain string id and name pair for designated certification team personnel.
 */
namespace PELDAREN.ViewModels
{
    public class SamplePersonnelCertificationTeamDesignatedViewModel
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
