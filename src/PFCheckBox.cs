/*
 * Check box whose shown back color turns darker while it is checked. BackColor stores the
 * requested color, and UpdateBackColor resolves it into the base control's real back color.
 * Transparent means "follow the parent", or the default control color when there is no parent.
 * UpdateBackColor runs again after each check change, parent change, parent color change and
 * property set, so the shown color always follows these inputs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using SELBERO.BaseUI.GenericControl;
using System.ComponentModel;

namespace SELBERO.PF.BaseUi.UI.Controls
{
	public class PFCheckBox : BaseCheckBox
	{
		private Color m_BackColor = Color.Transparent;

		public PFCheckBox()
			: base()
		{
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		protected override void OnCheckedChanged(EventArgs e)
		{
			base.OnCheckedChanged(e);
			this.UpdateBackColor();
		}

		protected override void OnParentBackColorChanged(EventArgs e)
		{
			base.OnParentBackColorChanged(e);
			this.UpdateBackColor();
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			this.UpdateBackColor();
		}

		/// <summary>
		/// Scales each channel and truncates it, so 0.85 turns (200, 100, 50) into (170, 85, 42);
		/// alpha is dropped, and a factor outside 0..1 returns the color unchanged.
		/// </summary>
		private Color DarkenColor(Color color, double factor)
		{
			if ((factor < 0) || (factor > 1))
			{
				return (color);
			}
			int r = (int)(factor * color.R);
			int g = (int)(factor * color.G);
			int b = (int)(factor * color.B);

			return (Color.FromArgb(r, g, b));
		}

		private void UpdateBackColor()
		{
			Color color = this.m_BackColor;
			if (color == Color.Transparent)
			{
				if (this.Parent != null)
				{
					color = this.Parent.BackColor;
				}
				else
				{
					color = Control.DefaultBackColor;
				}
			}

			if (this.Checked)
			{
				base.BackColor = this.DarkenColor(color, 0.85);
			}
			else
			{
				base.BackColor = color;
			}
		}

		/// <summary>
		/// Returns the stored request, which may be Transparent, not the color the control actually
		/// shows.
		/// </summary>
		[DefaultValue(typeof(Color), "Transparent")]
		public new Color BackColor
		{
			get
			{
				return (this.m_BackColor);
			}
			set
			{
				this.m_BackColor = value;
				this.UpdateBackColor();
			}
		}
	}
}
