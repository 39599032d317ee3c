using System;
using SharpKom.Requests;

namespace SharpKom.Server
{
    /// <summary>A connection or login that failed; Message is readable, Error is the server's error when it sent one.</summary>
    public class LysKomException : Exception
    {
        public LysKomException(string message, Request.Error error = null, Exception inner = null)
            : base(message, inner)
        {
            Error = error;
        }

        public Request.Error Error { get; private set; }
    }
}
