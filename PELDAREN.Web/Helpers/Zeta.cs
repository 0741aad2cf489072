namespace PELDAREN.Helpers
{
    /// <summary>
    /// A pair sent to the dashboard charts as JSON (Item1, Item2), e.g. a label and its total.
    /// </summary>
    public class Zeta<T1, T2>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }

        public Zeta(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }
}
