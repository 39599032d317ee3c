namespace SharpKom
{
    /// <summary>Event data that carries one item.</summary>
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; set; }
    }
}
