using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SharpKom.Server;
using SharpKom.Types;

namespace SharpKom.Asyncs
{
    /// <summary>The number of a Protocol A asynchronous message.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AsyncAttribute : Attribute
    {
        public AsyncAttribute(int number)
        {
            Number = number;
        }

        public int Number { get; private set; }
    }

    [Async(6)]
    public class async_i_am_on_1
    {
        public Who_Info_1 info;
    }

    [Async(9)]
    public class async_login_1
    {
        public INT16 pers_no;
        public INT32 session_no;
    }

    [Async(12)]
    public class async_send_message_1
    {
        public INT16 recipient;
        public INT16 sender;
        public HOLLERITH message;
    }

    [Async(13)]
    public class async_logout_1
    {
        public INT16 pers_no;
        public INT32 session_no;
    }

    [Async(14)]
    public class async_deleted_text_10
    {
        public INT32 text_no;
        public Text_Stat_10 text_stat;
    }

    [Async(15)]
    public class async_new_text_10
    {
        public INT32 text_no;
        public Text_Stat_10 text_stat;
    }

    [Async(16)]
    public class async_new_recipient_10
    {
        public INT32 text_no;
        public INT16 conf_no;
        public Info_Type_1 type;
    }

    [Async(17)]
    public class async_sub_recipient_10
    {
        public INT32 text_no;
        public INT16 conf_no;
        public Info_Type_1 type;
    }

    [Async(19)]
    public class async_new_user_area_11
    {
        public INT16 pers_no;
        public INT32 old_user_area;
        public INT32 new_user_area;
    }

    [Async(21)]
    public class async_new_motd_11
    {
        public INT16 conf_no;
        public INT32 old_motd;
        public INT32 new_motd;
    }

    /// <summary>
    /// Raises one event per asynchronous message, on the connection's reader thread. Each event is
    /// an Action of its message class and named like it; the server is asked (accept-async) for
    /// exactly these, and other messages are skipped.
    /// </summary>
    public class AsyncHandler
    {
        public event Action<async_i_am_on_1> async_i_am_on_1;
        public event Action<async_login_1> async_login_1;
        public event Action<async_logout_1> async_logout_1;
        public event Action<async_send_message_1> async_send_message_1;
        public event Action<async_new_motd_11> async_new_motd_11;
        public event Action<async_deleted_text_10> async_deleted_text_10;
        public event Action<async_new_text_10> async_new_text_10;
        public event Action<async_new_recipient_10> async_new_recipient_10;
        public event Action<async_sub_recipient_10> async_sub_recipient_10;
        public event Action<async_new_user_area_11> async_new_user_area_11;

        /// <summary>The message class of each event, by its number.</summary>
        static readonly Dictionary<int, Type> messages = typeof(AsyncHandler).GetEvents()
            .Select(e => e.EventHandlerType.GetGenericArguments()[0])
            .ToDictionary(t => ((AsyncAttribute)t.GetCustomAttributes(typeof(AsyncAttribute), false)[0]).Number);

        /// <summary>The numbers to hand to accept-async.</summary>
        internal static INT32[] MessageNumbers
        {
            get { return messages.Keys.Select(n => (INT32)n).ToArray(); }
        }

        /// <summary>Reads the parameters of message <paramref name="number"/> and raises its event; false for a message it does not know.</summary>
        internal bool Handle(int number, ReceiveBuffer buffer)
        {
            Type type;
            if (!messages.TryGetValue(number, out type))
                return false;
            object message = Activator.CreateInstance(type);
            Wire.ReadFields(type, message, buffer);
            var handler = (Delegate)GetType().GetField(type.Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            if (handler != null)
                handler.DynamicInvoke(message);
            return true;
        }
    }
}
