namespace PELDAREN.Helpers
{
    /// <summary>
    /// Kinds of training an AMEL/BCI applicant records (t_trx_lic_exam_basic_training.id_type_basic_training).
    /// </summary>
    public static class ExamTrainingType
    {
        public const string BasicKnowladge = "EBT01";
        public const string AricraftType = "EBT02";
        public const string Recurrent = "EBT03";
    }
}
