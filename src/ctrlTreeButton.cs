using System;
using System.Drawing;
using System.Windows.Forms;

using SELBERO.BaseUI.GenericControl;

namespace SELBERO.PF.BaseUi.UI.Controls
{
	/// <summary>
	/// Button of the side menu: shows the label of its variable, stays checked after a click and
	/// unchecks the other buttons of its parent.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class ctrlTreeButton : BaseControl
	{
		private const int CBUTTON_HEIGHT = 30;

		private string m_VariableName = "";
		private bool m_Checked = false;
		private bool m_DifferentStateVisible = false;
		private bool m_SupportDifferentStateIcon = true;
		private bool m_ChangeSignVisible = false;

		public ctrlTreeButton()
		{
			this.SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.Height = CBUTTON_HEIGHT;
		}

		public event EventHandler<EventArgs> CheckChanged;

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, width, CBUTTON_HEIGHT, specified);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			this.Checked = true;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle rect = this.ClientRectangle;
			e.Graphics.FillRectangle(this.m_Checked ? SystemBrushes.ControlDark : SystemBrushes.Control, rect);
			ControlPaint.DrawBorder3D(e.Graphics, rect, this.m_Checked ? Border3DStyle.Sunken : Border3DStyle.Raised);
			// Left: the change sign; right: the difference marker.
			if (this.m_ChangeSignVisible)
			{
				e.Graphics.FillRectangle(Brushes.Orange, 4, (rect.Height - 8) / 2, 8, 8);
			}
			if (this.m_DifferentStateVisible && this.m_SupportDifferentStateIcon)
			{
				e.Graphics.FillEllipse(Brushes.Red, rect.Width - 16, (rect.Height - 10) / 2, 10, 10);
			}
			TextRenderer.DrawText(e.Graphics, this.Text, this.Font, Rectangle.Inflate(rect, -16, 0), this.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			base.OnPaint(e);
		}

		private void OnLabelUpdate(string variablename, string label)
		{
			this.Text = label;
			this.Invalidate();
		}

		#region Properties

		/// <summary>
		/// The button shows the label of this variable, and its name until a label arrives.
		/// </summary>
		public string VariableName
		{
			get
			{
				return this.m_VariableName;
			}
			set
			{
				this.m_VariableName = value;
				this.Text = value;
				this.AddSDKLabelObserver(value, new OnLabelUpdateDelegate(this.OnLabelUpdate));
			}
		}

		/// <summary>
		/// Checking a button unchecks the other buttons of the same parent.
		/// </summary>
		public bool Checked
		{
			get
			{
				return this.m_Checked;
			}
			set
			{
				if (this.m_Checked != value)
				{
					this.m_Checked = value;
					if ((value == true) && (this.Parent != null))
					{
						foreach (Control i in this.Parent.Controls)
						{
							ctrlTreeButton button = i as ctrlTreeButton;
							if ((button != null) && (button != this))
							{
								button.Checked = false;
							}
						}
					}
					this.Invalidate();
					if (this.CheckChanged != null)
					{
						this.CheckChanged(this, new EventArgs());
					}
				}
			}
		}

		public bool DifferentStateVisible
		{
			get
			{
				return this.m_DifferentStateVisible;
			}
			set
			{
				this.m_DifferentStateVisible = value;
				// Value watching may call in from another thread; the repaint is posted to the UI
				// thread.
				if (this.InvokeRequired)
				{
					this.BeginInvoke(new MethodInvoker(this.Invalidate));
				}
				else
				{
					this.Invalidate();
				}
			}
		}

		public bool SupportDifferentStateIcon
		{
			get
			{
				return this.m_SupportDifferentStateIcon;
			}
			set
			{
				this.m_SupportDifferentStateIcon = value;
				this.Invalidate();
			}
		}

		public bool ChangeSignVisible
		{
			get
			{
				return this.m_ChangeSignVisible;
			}
			set
			{
				this.m_ChangeSignVisible = value;
				this.Invalidate();
			}
		}

		#endregion
	}
}
