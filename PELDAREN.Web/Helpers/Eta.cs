namespace PELDAREN.Helpers
{
    /// <summary>
    /// Chart data with the year it is for (Item1 the points, Item2 the year).
    /// </summary>
    public class Eta<T1, T2> : Zeta<T1, T2>
    {
        public Eta(T1 item1, T2 item2) : base(item1, item2) { }
    }
}
