using System;
using System.Runtime.InteropServices;

using SharpKom.Server;

namespace SharpKom.GUI
{
	public static class SoundNotifications
	{
        /// <summary>
        /// Member names are used verbatim as sound alias names, so renaming a member changes which
        /// sound is looked up.
        /// </summary>
        public enum Sound
        {
            SHARPKOM_Conference_Alert,
            SHARPKOM_New_Letterbox_Message,
            SHARPKOM_Personal_Alert,
            SHARPKOM_Public_Alert
        }

		[DllImport("winmm.dll", EntryPoint = "PlaySound", SetLastError = true)]
		private static extern bool PlaySound(string pszSound, UIntPtr hmod,  uint fdwSound);
		[Flags]
		enum SoundFlags : int   
		{
			SND_SYNC = 0x0000,  /* play synchronously (default) */
			SND_ASYNC = 0x0001,  /* play asynchronously */
			SND_NODEFAULT = 0x0002,  /* silence (!default) if sound not found */
			SND_MEMORY = 0x0004,  /* pszSound points to a memory file */
			SND_LOOP = 0x0008,  /* loop the sound until next sndPlaySound */
			SND_NOSTOP = 0x0010,  /* don't stop any currently playing sound */


			SND_PURGE = 0x0040,  /* purge non-static events for task */
			SND_NOWAIT = 0x00002000, /* don't wait if the driver is busy */
			SND_ALIAS = 0x00010000, /* name is a registry alias */
			SND_ALIAS_ID = 0x00110000, /* alias is a predefined ID */
			SND_FILENAME = 0x00020000, /* name is file name */
			SND_RESOURCE = 0x00040004, /* name is resource name or atom */
			SND_APPLICATION = 0x80
		}

		public static void PlaySound(Sound sound)
		{
            try
            {
                string soundString = sound.ToString();
                // Plays asynchronously by application alias. SND_NODEFAULT keeps it silent, rather
                // than playing the default sound, when the alias is missing.
                PlaySound(soundString, UIntPtr.Zero, (uint)(SoundFlags.SND_ALIAS | SoundFlags.SND_APPLICATION | SoundFlags.SND_ASYNC | SoundFlags.SND_NODEFAULT));                
            }
            catch (Exception e)
            {
                // Failures are only logged, so a sound problem does not propagate to the caller.
                SharpKomLog.Log(e.ToString());
            }
		}
	}
}
