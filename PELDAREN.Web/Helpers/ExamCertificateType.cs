namespace PELDAREN.Helpers
{
    /// <summary>
    /// Kinds of exam certificate of an AMEL applicant (id_type_basic_certificate).
    /// </summary>
    public static class ExamCertificateType
    {
        public const string BasicKnowladge = "EBC01";
        public const string AricraftType = "EBC02";
    }
}
