// Stand-in for the GravatarService library, a client of the gravatar.com web service. That service
// cannot be reached from here, so this stand-in makes no network call and finds no image: every
// lookup returns null, which the callers treat as "no gravatar for these addresses".
using System.Collections.Generic;
using System.Drawing;

namespace GravatarService
{
    public class GravatarProxy
    {
        private static readonly GravatarProxy defaultInstance = new GravatarProxy();

        public static GravatarProxy DefaultInstance
        {
            get { return defaultInstance; }
        }

        /// <summary>The image already fetched for one of the addresses; null on a cache miss (always here).</summary>
        public Image GetCachedImage(IEnumerable<string> emailAddresses)
        {
            return null;
        }

        /// <summary>Fetches the image for the first address that has one; blocking. Always null here.</summary>
        public Image GetImage(IEnumerable<string> emailAddresses)
        {
            return null;
        }
    }
}
