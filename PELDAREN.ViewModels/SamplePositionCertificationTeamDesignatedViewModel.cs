/*
 * A plain string id and name pair for a designated certification team position.
 */
namespace PELDAREN.ViewModels
{
    public class SamplePositionCertificationTeamDesignatedViewModel
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
