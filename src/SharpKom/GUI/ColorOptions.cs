/*
 * Holds the default colours of the views, each as an auto-property set when the object is built
 * and replaceable through its setter. Color.FromArgb with three arguments gives an opaque colour
 * from red, green and blue.
 */
using System.Drawing;

namespace SharpKom.GUI
{
    /// <summary>The colours of the program's views.</summary>
    public class ColorOptions
    {
        public Color AccentColor { get; set; } = Color.FromArgb(237, 186, 168);
        /// <summary>
        /// CommonBackColor, ConferenceListBackColor and SwoschViewShade1 start out equal, but they
        /// are separate properties, so changing one leaves the others as they are.
        /// </summary>
        public Color CommonBackColor { get; set; } = Color.FromArgb(255, 255, 240);
        public Color ConferenceListBackColor { get; set; } = Color.FromArgb(255, 255, 240);
        public Color KomFilterColor { get; set; } = Color.FromArgb(255, 165, 0);
        public Color KomFriendColor { get; set; } = Color.FromArgb(0, 128, 0);
        public Color KomMoronColor { get; set; } = Color.FromArgb(255, 0, 0);
        public Color KomMyOwnColor { get; set; } = Color.FromArgb(214, 181, 0);
        public Color MessageTreeBackColor { get; set; } = Color.FromArgb(255, 255, 255);
        public Color NormalMessageBackColor { get; set; } = Color.FromArgb(255, 255, 255);
        public Color OtherConfMessageBackColor { get; set; } = Color.FromArgb(220, 220, 220);
        public Color ReadMessageBackColor { get; set; } = Color.FromArgb(245, 245, 220);
        public Color SuspendedMessageBackColor { get; set; } = Color.FromArgb(255, 192, 203);
        public Color SwoschViewShade1 { get; set; } = Color.FromArgb(255, 255, 240);
        public Color SwoschViewShade2 { get; set; } = Color.FromArgb(245, 245, 245);
    }
}
