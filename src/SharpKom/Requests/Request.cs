using System;
using System.Reflection;
using System.Text;
using System.Threading;
using SharpKom.Server;
using SharpKom.Types;

namespace SharpKom.Requests
{
    /// <summary>The number of the Protocol A call that a request class makes.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CallAttribute : Attribute
    {
        public CallAttribute(int number)
        {
            Number = number;
        }

        public int Number { get; private set; }
    }

    /// <summary>
    /// A call to the server. Subclasses are named like the call with its protocol version; their
    /// public fields are the call's parameters in order, and the field "response" holds the reply.
    /// Server.Send writes it and raises <see cref="Complete"/> on the connection's reader thread.
    /// </summary>
    public abstract class Request
    {
        public delegate void OnComplete(Request request);

        public event OnComplete Complete;

        /// <summary>The server's error for this call, or NO_ERROR.</summary>
        public Error error = Error.None;

        public readonly RequestInfo Info = new RequestInfo();

        public class RequestInfo
        {
            /// <summary>Ask the caches to fetch fresh data instead of what they hold.</summary>
            public bool FlushCache;
        }

        public class Error
        {
            internal static readonly Error None = new Error(0, 0);

            public readonly bool isError;
            public readonly int errorCode;
            public readonly int errorStatus;

            internal Error(int errorCode, int errorStatus)
            {
                isError = errorCode != 0;
                this.errorCode = errorCode;
                this.errorStatus = errorStatus;
            }

            public Lyskom_Error_Codes ErrorCodeAsEnum
            {
                get { return (Lyskom_Error_Codes)errorCode; }
            }

            public override string ToString()
            {
                return Errors.ErrorMessage(this);
            }

            /// <summary>The error codes of Protocol A. NO_CONNECT also stands for a call that the connection could not carry.</summary>
            public enum Lyskom_Error_Codes
            {
                NO_ERROR = 0, NOT_IMPLEMENTED = 2, OBSOLETE_CALL = 3, INVALID_PASSWORD = 4, STRING_TOO_LONG = 5,
                LOGIN_FIRST = 6, LOGIN_DISALLOWED = 7, CONFERENCE_ZERO = 8, UNDEFINED_CONFERENCE = 9,
                UNDEFINED_PERSON = 10, ACCESS_DENIED = 11, PERMISSION_DENIED = 12, NOT_MEMBER = 13,
                NO_SUCH_TEXT = 14, TEXT_ZERO = 15, NO_SUCH_LOCAL_TEXT = 16, LOCAL_TEXT_ZERO = 17, BAD_NAME = 18,
                INDEX_OUT_OF_RANGE = 19, CONFERENCE_EXISTS = 20, PERSON_EXISTS = 21, SECRET_PUBLIC = 22,
                LETTERBOX = 23, LDB_ERROR = 24, ILLEGAL_MISC = 25, ILLEGAL_INFO_TYPE = 26, ALREADY_RECIPIENT = 27,
                ALREADY_COMMENT = 28, ALREADY_FOOTNOTE = 29, NOT_RECIPIENT = 30, NOT_COMMENT = 31,
                NOT_FOOTNOTE = 32, RECIPIENT_LIMIT = 33, COMMENT_LIMIT = 34, FOOTNOTE_LIMIT = 35, MARK_LIMIT = 36,
                NOT_AUTHOR = 37, NO_CONNECT = 38, OUT_OF_MEMORY = 39, SERVER_IS_CRAZY = 40, CLIENT_IS_CRAZY = 41,
                UNDEFINED_SESSION = 42, REGEXP_ERROR = 43, NOT_MARKED = 44, TEMPORARY_FAILURE = 45,
                LONG_ARRAY = 46, ANONYMOUS_REJECTED = 47, ILLEGAL_AUX_ITEM = 48, AUX_ITEM_PERMISSION = 49,
                UNKNOWN_ASYNC = 50, INTERNAL_ERROR = 51, FEATURE_DISABLED = 52, MESSAGE_NOT_SENT = 53,
                INVALID_MEMBERSHIP_TYPE = 54, INVALID_RANGE = 55, INVALID_RANGE_LIST = 56,
                UNDEFINED_MEASUREMENT = 57, PRIORITY_DENIED = 58, WEIGHT_DENIED = 59, WEIGHT_ZERO = 60, BAD_BOOL = 61,
            }
        }

        internal void Write(StringBuilder sb, int refNo)
        {
            var call = (CallAttribute)GetType().GetCustomAttributes(typeof(CallAttribute), true)[0];
            sb.Append(refNo).Append(' ').Append(call.Number);
            Wire.WriteFields(sb, GetType(), this);
            sb.Append('\n');
        }

        /// <summary>Reads the reply data into the field "response", if the call has one.</summary>
        internal virtual void ReadReply(ReceiveBuffer buffer)
        {
            FieldInfo field = GetType().GetField("response");
            if (field != null)
                field.SetValue(this, Wire.Read(field.FieldType, buffer));
        }

        internal void Finish(Error result)
        {
            error = result;
            OnComplete handler = Complete;
            if (handler != null)
                handler(this);
        }
    }

    /// <summary>Calls back once every request has completed, with the very array it was given. Create it before sending.</summary>
    public class RequestAggregator
    {
        public delegate void OnComplete(Request[] requests);

        readonly Request[] requests;
        readonly OnComplete onComplete;
        int remaining;

        public RequestAggregator(Request[] requests, OnComplete onComplete)
        {
            this.requests = requests;
            this.onComplete = onComplete;
            remaining = requests.Length;
            foreach (Request request in requests)
                request.Complete += RequestComplete;
            if (remaining == 0 && onComplete != null)
                onComplete(requests);
        }

        void RequestComplete(Request request)
        {
            request.Complete -= RequestComplete;
            if (Interlocked.Decrement(ref remaining) == 0 && onComplete != null)
                onComplete(requests);
        }
    }

    /// <summary>Lets a thread wait, once, until the requests have completed. Never call EndRequest from a Complete handler.</summary>
    public class SynchronousRequestAggregator
    {
        readonly ManualResetEvent done = new ManualResetEvent(false);

        public SynchronousRequestAggregator(Request[] requests)
        {
            new RequestAggregator(requests, delegate { done.Set(); });
        }

        public void EndRequest()
        {
            done.WaitOne();
            done.Close();
        }
    }
}
