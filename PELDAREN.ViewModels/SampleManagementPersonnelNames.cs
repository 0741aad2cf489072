/*
 * One management person's id, position id, name and description, all as plain strings.
 */
namespace PELDAREN.ViewModels
{
    public class SampleManagementPersonnelNames
    {
        public string id { get; set; }
        public string id_position { get; set; }
        public string name { get; set; }
        public string description { get; set; }
    }
}
