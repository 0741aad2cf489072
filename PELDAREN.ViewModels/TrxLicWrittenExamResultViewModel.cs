namespace PELDAREN.ViewModels
{
    /// <summary>
    /// result_value is a non-nullable short, so it defaults to 0 when unset.
    /// </summary>
    public class TrxLicWrittenExamResultViewModel
    {
        public string id_trx_lic_exam_result { get; set; }
        public string id_subject { get; set; }
        public short result_value { get; set; }
    }
}
