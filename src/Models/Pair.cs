namespace JW_Scheduler.Models
{
    /// <summary>
    /// Two values kept together: the first and the second, as given to the constructor.
    /// </summary>
    public class Pair<T1, T2>
    {
        public Pair()
        {
        }

        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; set; }

        public T2 Second { get; set; }
    }
}
