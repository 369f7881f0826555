/*
 * Group box that forces the system flat style and turns off its visual theme as soon as its window
 * handle exists.
 */
using System;
using System.Windows.Forms;

using SELBERO.BaseUI.GenericControl;
using System.Runtime.InteropServices;

namespace SELBERO.PF.BaseUi.UI.Controls
{
	public class PFBaseGroupBox : BaseGroupBox
	{
		[DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme")]
		private static extern int SetWindowTheme([In] IntPtr hwnd, [In, MarshalAs(UnmanagedType.LPWStr)] string pszSubAppName, [In, MarshalAs(UnmanagedType.LPWStr)] string pszSubIdList);

		public PFBaseGroupBox()
			: base()
		{
			base.FlatStyle = FlatStyle.System;
		}
		/// <summary>
		/// The setter ignores every value, so the system style set in the constructor stays in
		/// place for the life of the control.
		/// </summary>
		public new System.Windows.Forms.FlatStyle FlatStyle
		{
			get
			{
				return (base.FlatStyle);
			}
			set
			{
				// Nothing to do: Read only property!
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			try
			{
				// Empty strings for both theme arguments remove the window's visual theme, so the
				// box is drawn without it; any failure of the native call is ignored.
				SetWindowTheme(base.Handle, "", "");
			}
			catch
			{
			}
		}
	}
}
