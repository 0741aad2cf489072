namespace PELDAREN.Helpers
{
    /// <summary>
    /// Chart data with the SOP type it is for (Item1 the points, Item2 the SOP type name).
    /// </summary>
    public class Yota<T1, T2> : Zeta<T1, T2>
    {
        public Yota(T1 item1, T2 item2) : base(item1, item2) { }
    }
}
