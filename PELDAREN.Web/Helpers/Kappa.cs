namespace PELDAREN.Helpers
{
    /// <summary>
    /// Chart data with two labels (Item1 the points, Item2 the licence type, Item3 the period).
    /// </summary>
    public class Kappa<T1, T2, T3> : Zeta<T1, T2>
    {
        public T3 Item3 { get; set; }

        public Kappa(T1 item1, T2 item2, T3 item3) : base(item1, item2)
        {
            Item3 = item3;
        }
    }
}
