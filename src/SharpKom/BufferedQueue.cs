using System;
using System.Collections.Generic;
using System.Threading;

namespace SharpKom
{
    /// <summary>
    /// Collects items that arrive one by one (often on the connection's reader thread) and hands
    /// them on in batches: ReceivedData comes on a worker thread a short while after the first
    /// item of a batch, with every item added until then.
    /// </summary>
    public class BufferedQueue<T>
    {
        private const int DelayMilliseconds = 100;
        private readonly List<T> items = new List<T>();
        private readonly Timer timer;

        public event EventHandler<EventArgs<T[]>> ReceivedData;

        /// <summary>The name says what the queue carries (for the log).</summary>
        public BufferedQueue(string name)
        {
            Name = name;
            timer = new Timer(Deliver);
        }

        public string Name { get; private set; }

        public void Add(T item)
        {
            lock (items)
            {
                items.Add(item);
                if (items.Count == 1)
                    timer.Change(DelayMilliseconds, Timeout.Infinite);
            }
        }

        private void Deliver(object state)
        {
            T[] batch;
            lock (items)
            {
                batch = items.ToArray();
                items.Clear();
            }
            var handler = ReceivedData;
            if (batch.Length == 0 || handler == null)
                return;
            try
            {
                handler(this, new EventArgs<T[]>(batch));
            }
            catch (Exception e)
            {
                Server.SharpKomLog.Log(Name + ": " + e);
            }
        }
    }
}
