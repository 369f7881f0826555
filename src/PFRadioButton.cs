/*
 * Radio button whose shown back color changes while it is checked, like the check box, with an
 * optional fixed color for the checked state. BackColor stores a requested color; Transparent
 * resolves to the parent's back color, or the default color when there is no parent. While
 * checked, PressedBackColor is used if it was set; otherwise the resolved color is darkened to 85
 * percent. Each setter and each check, parent or parent color change calls UpdateBackColor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using SELBERO.BaseUI.GenericControl;

namespace SELBERO.PF.BaseUi.UI.Controls
{
	public class PFRadioButton : BaseRadioButton
	{
		private Color m_BackColor = Color.Transparent;
		/// <summary>
		/// Color.Empty means no fixed checked color, so the darkened color is used.
		/// </summary>
		private Color m_PressedBackColor = Color.Empty;

		public PFRadioButton()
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
		/// Truncates each channel after scaling; 0.85 on 100 gives 85, alpha is dropped, and an
		/// out-of-range factor returns the color unchanged.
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
				// A set pressed color is used exactly as given and ignores BackColor, even
				// Transparent.
				if (this.m_PressedBackColor == Color.Empty)
				{
					base.BackColor = this.DarkenColor(color, 0.85);
				}
				else
				{
					base.BackColor = this.m_PressedBackColor;
				}
			}
			else
			{
				base.BackColor = color;
			}
		}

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

		public Color PressedBackColor
		{
			get
			{
				return (this.m_PressedBackColor);
			}
			set
			{
				this.m_PressedBackColor = value;
				this.UpdateBackColor();
			}
		}
	}
}
