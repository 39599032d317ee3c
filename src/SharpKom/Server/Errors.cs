using SharpKom.Requests;

namespace SharpKom.Server
{
    /// <summary>Readable messages for the error codes of Protocol A.</summary>
    public static class Errors
    {
        static readonly string[] messages =
        {
            "no error", "error 1", "the server does not implement this call", "the call is obsolete",
            "invalid password", "the string is too long", "you must log in first", "logins are not allowed now",
            "conference 0 was used", "no such conference", "no such person", "access denied", "permission denied",
            "you are not a member of the conference", "no such text", "text 0 was used", "no such local text",
            "local text 0 was used", "the name is not allowed", "the index is out of range",
            "a conference with that name exists", "a person with that name exists",
            "a secret conference cannot be public", "a letterbox cannot be changed that way",
            "database error in the server", "illegal misc-info item", "illegal misc-info type",
            "the conference is already a recipient", "the text is already a comment", "the text is already a footnote",
            "the conference is not a recipient", "the text is not a comment", "the text is not a footnote",
            "too many recipients", "too many comments", "too many footnotes", "too many marks",
            "you are not the author of the text", "not connected to the server", "the server is out of memory",
            "the server is confused", "the client used the protocol wrongly", "no such session",
            "invalid regular expression", "the text is not marked", "temporary failure, try again later",
            "the array is too long", "anonymous texts are not allowed here", "illegal aux-item",
            "not allowed to change that aux-item", "unknown asynchronous message", "internal error in the server",
            "the feature is disabled", "the message was not sent", "invalid membership type",
            "invalid range", "invalid range list", "no such measurement", "priority denied", "weight denied",
            "weight 0 is not allowed", "the value must be 0 or 1",
        };

        public static string ErrorMessage(Request.Error error)
        {
            if (error == null)
                return messages[0];
            int code = error.errorCode;
            return code >= 0 && code < messages.Length ? messages[code] : "error " + code;
        }
    }
}
