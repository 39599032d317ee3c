/*
 * Shows an X.509 certificate in the Windows certificate dialog from CryptUI.dll through platform
 * invoke. Both overloads end in the X509Certificate2 one. It fills the sequential Unicode
 * structure the native call expects, passes the certificate's native context handle and switches
 * off the dialog's add-to-store option. The native call blocks until the user closes the dialog.
 */
using System;
using System.Security.Cryptography.X509Certificates;

using System.Runtime.InteropServices;
using MessageBox = System.Windows.Forms.MessageBox;

using SharpKom.Server;


namespace SharpKom.GUI
{
    class EncryptionHelpers
    {

        //Dialog to show Certificate
        private const Int32 CRYPTUI_DISABLE_ADDTOSTORE = 16;

        /// <summary>
        /// Field order and types mirror the native view-certificate structure, and sequential
        /// layout with Unicode marshalling keeps the memory layout matching, so reordering or
        /// retyping a field would corrupt the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct CRYPTUI_VIEWCERTIFICATE_STRUCT
        {
            public Int32 dwSize;
            public IntPtr hwndParent;
            public Int32 dwFlags;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String szTitle;
            public IntPtr pCertContext;
            public IntPtr rgszPurposes;
            public Int32 cPurposes;
            public IntPtr pCryptProviderData;
            public Boolean fpCryptProviderDataTrustedUsage;
            public Int32 idxSigner;
            public Int32 idxCert;
            public Boolean fCounterSigner;
            public Int32 idxCounterSigner;
            public Int32 cStores;
            public IntPtr rghStores;
            public Int32 cPropSheetPages;
            public IntPtr rgPropSheetPages;
            public Int32 nStartPage;
        }

        [DllImport("CryptUI.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool CryptUIDlgViewCertificate(
        ref CRYPTUI_VIEWCERTIFICATE_STRUCT pCertViewInfo,
	    ref bool pfPropertiesChanged);

        //WORKS only if there is a certificate
        public static void ShowCertificateDialog(X509Certificate cert, string dialogTitle)
        {
            // Wraps the base certificate so that a native certificate context handle is available
            // to hand to the dialog.
            ShowCertificateDialog(new X509Certificate2(cert), dialogTitle);
        }

        public static void ShowCertificateDialog(X509Certificate2 cert, string dialogTitle)
        {
            CRYPTUI_VIEWCERTIFICATE_STRUCT viewInfo = new CRYPTUI_VIEWCERTIFICATE_STRUCT();
            // The size must be the marshalled size, so that the native side can recognise which
            // layout of the structure it was given.
            viewInfo.dwSize = Marshal.SizeOf(viewInfo);
            // The handle belongs to cert and is only meaningful while that object is alive, so the
            // caller keeps ownership until the dialog returns.
            viewInfo.pCertContext = cert.Handle;
            viewInfo.szTitle = dialogTitle;
            viewInfo.dwFlags = CRYPTUI_DISABLE_ADDTOSTORE; //disables the install 
            // Zero opens the dialog on its first property page.
            viewInfo.nStartPage = 0;

            Boolean changedProperties = false;

            // Call the method.
            if (!CryptUIDlgViewCertificate(ref viewInfo, ref changedProperties))
            {
                System.Int32 result = Marshal.GetLastWin32Error();
            }

        }

    }
}
