using System;
using System.Linq;
using System.Text.RegularExpressions;
using SharpKom.Requests;
using SharpKom.Types;

namespace SharpKom.Server
{
    /// <summary>
    /// Completes a conference or person name (or number) through the server: lookup-z-name (KOM
    /// conventions; an exact name wins over the other hits), re-z-lookup, or get-uconf-stat for a
    /// number. Complete comes on the connection's reader thread.
    /// </summary>
    public class NameLookup
    {
        public enum LookupTypes
        {
            /// <summary>A number if the text is one, else a name.</summary>
            Unknown,
            none,
            match_conf,
            /// <summary>Like Unknown, while typing: no completion menu.</summary>
            Auto,
            /// <summary>A name, by the KOM conventions.</summary>
            KomCompl,
            /// <summary>A name, conferences only.</summary>
            ConferencesOnly,
            Regexp,
            /// <summary>The number in the text ("17", "m 17", "#17").</summary>
            LetterNumber,
            /// <summary>The text is a conference or person number.</summary>
            Conf,
        }

        public delegate void OnComplete(NameLookup lookup);

        public event OnComplete Complete;

        readonly LookupTypes type;

        NameLookup(LookupTypes type)
        {
            this.type = type;
            WantConfs = true;
            WantPers = true;
            Error = Request.Error.None;
        }

        public static NameLookup CreateLookup(LookupTypes type)
        {
            return new NameLookup(type);
        }

        public string Lookup { get; set; }
        public bool WantConfs { get; set; }
        public bool WantPers { get; set; }

        /// <summary>True for lookups made while the user types: several hits should not open a menu.</summary>
        public bool SupressCompletionMenu
        {
            get { return type == LookupTypes.Auto; }
        }

        public ARRAY<Conf_Z_Info_7> Response { get; private set; }
        public Request.Error Error { get; private set; }

        public void Send(Server server)
        {
            string text = (Lookup ?? "").Trim();
            bool wantPers = WantPers && type != LookupTypes.ConferencesOnly;
            Match number = Regex.Match(text, type == LookupTypes.LetterNumber || type == LookupTypes.Conf ? @"^\D*?(\d{1,5})\D*$" : @"^#?(\d{1,5})$");
            bool byNumber = type != LookupTypes.KomCompl && type != LookupTypes.ConferencesOnly && type != LookupTypes.Regexp;
            if (text.Length == 0 || (!number.Success && (type == LookupTypes.LetterNumber || type == LookupTypes.Conf)) || (number.Success && byNumber && uint.Parse(number.Groups[1].Value) > ushort.MaxValue))
                Finish(new Conf_Z_Info_7[0], Request.Error.None);
            else if (number.Success && byNumber)
            {
                var request = new GetConfInfo { confNo = uint.Parse(number.Groups[1].Value) };
                request.Complete += delegate
                {
                    var code = request.error.ErrorCodeAsEnum;
                    bool none = code == Request.Error.Lyskom_Error_Codes.UNDEFINED_CONFERENCE || code == Request.Error.Lyskom_Error_Codes.CONFERENCE_ZERO;
                    var hits = request.error.isError ? new Conf_Z_Info_7[0] : new[] { request.response };
                    Finish(hits.Where(c => c.type.letterbox ? wantPers : WantConfs).ToArray(), none ? Request.Error.None : request.error);
                };
                server.Send(request);
            }
            else if (type == LookupTypes.Regexp)
            {
                var request = new re_z_lookup_74 { regexp = text, want_persons = wantPers, want_confs = WantConfs };
                request.Complete += delegate { Finish(request.response, request.error); };
                server.Send(request);
            }
            else
            {
                var request = new lookup_z_name_76 { name = text, want_pers = wantPers, want_confs = WantConfs };
                request.Complete += delegate
                {
                    var hits = request.response;
                    var exact = hits == null ? null : hits.Where(c => Normalize(c.name) == Normalize(text)).ToArray();
                    Finish(exact != null && exact.Length == 1 ? exact : hits, request.error);
                };
                server.Send(request);
            }
        }

        static string Normalize(string name)
        {
            return Regex.Replace(name, @"\s+", " ").Trim().ToLowerInvariant();
        }

        void Finish(ARRAY<Conf_Z_Info_7> response, Request.Error error)
        {
            Response = error.isError ? new Conf_Z_Info_7[0] : response;
            Error = error;
            OnComplete handler = Complete;
            if (handler != null)
                handler(this);
        }
    }
}
