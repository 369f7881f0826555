/*
 * Navigation tree that shows one docked button for each level-0 item, with deeper items stored as
 * children of the most recent level-0 item. Checking a button asks DisplayManager to show that
 * item's display. A label observer keeps the item captions current and raises LabelUpdate. Device
 * value state lists mark items and buttons as "different" while the connection is on and their
 * count is above zero. Items added before ComponentManager exists get their lists initialized in
 * OnInitialised.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SELBERO.BaseUI;
using SELBERO.BaseUI.GenericControl;

using SELBERO.PF.BaseUi.Classes;

using SDKTYPELIBLib;
using System.Drawing;

namespace SELBERO.PF.BaseUi.UI.Controls
{
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class ctrlTreeControl : BaseControl
	{
		/// <summary>
		/// Designer-Variable
		/// </summary>

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// One delegate instance is kept so that the same observer is registered for every item.
		/// </summary>
		private BaseControl.OnLabelUpdateDelegate m_UpdateDelegate = null;

		/// <summary>
		/// Only level-0 items, each holding its children one level deep; reads and writes take
		/// m_LockObject.
		/// </summary>
		private List<clsDisplayItem> m_ItemList = null;
		private List<ctrlTreeButton> m_ButtonList = null;
		/// <summary>
		/// One entry per Add call; the short Add overload passes an empty array, so an entry is
		/// still created.
		/// </summary>
		private List<clsDeviceValueStateList> m_DeviceValueStateList = null;

		private object m_LockObject = new object();


		private const string CCOL_TITLE = "TITLE";
		private const string CCOL_MENU = "MENU";
		private const string CCOL_DISPLAY = "DISPLAY";

		/// <summary>
		/// Copied into each button at Add time; changing it later leaves existing buttons
		/// unchanged.
		/// </summary>
		private bool m_SupportDifferentStateIcon = true;

		public ctrlTreeControl()
		{
			InitializeComponent();

			this.SetStyle(ControlStyles.Selectable, true);
			this.m_UpdateDelegate = new BaseControl.OnLabelUpdateDelegate(this.OnLabelUpdate);
			this.m_ButtonList = new List<ctrlTreeButton>();
			this.m_ItemList = new List<clsDisplayItem>();
			this.m_DeviceValueStateList = new List<clsDeviceValueStateList>();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ctrlTreeControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "ctrlTreeControl";
			this.Size = new System.Drawing.Size(188, 220);
			this.ResumeLayout(false);

		}
		#endregion

		#region Methods
		/// <summary>
		/// The flag is true only when the connection is on and the list reports differing values.
		/// Items at both levels are compared by VariableName with the list's DisplayName, and
		/// LabelUpdate is raised only when an item's flag actually changes.
		/// </summary>
		private void UpdateButtonDifferentStateVisible(clsDeviceValueStateList list)
		{
			bool visible = (this.ConnectionStatus == enumSDKConnectionState.CS_ON);
			if (visible)
			{
				visible = (list.DifferentValueCount > 0);
			}

			lock (this.m_LockObject)
			{
				foreach (clsDisplayItem i in this.m_ItemList)
				{
					if (i.VariableName == list.DisplayName)
					{
						if (i.DifferentState != visible)
						{
							i.DifferentState = visible;
							// Handlers run while m_LockObject is held.
							if (this._LabelUpdate != null)
							{
								this._LabelUpdate(i, new EventArgs());
							}
						}
					}

					foreach (clsDisplayItem j in i.ChildList)
					{
						if (j.VariableName == list.DisplayName)
						{

							if (j.DifferentState != visible)
							{
								j.DifferentState = visible;
								if (this._LabelUpdate != null)
								{
									this._LabelUpdate(j, new EventArgs());
								}
							}
						}
					}
				}
			} // END LOCK

			// Only the first matching button is updated, and the button list is read without the
			// lock.
			foreach (ctrlTreeButton i in this.m_ButtonList)
			{
				if (i.VariableName == list.DisplayName)
				{
					if (i.DifferentStateVisible != visible)
					{
						i.DifferentStateVisible = visible;
					}
					break;
				}
			}
		}
		#endregion


		#region LabelUpdate
		public event EventHandler LabelUpdate
		{
			add
			{
				this._LabelUpdate += value;
			}
			remove
			{
				this._LabelUpdate -= value;
			}
		}
		private EventHandler _LabelUpdate;
		#endregion

		protected override void OnConnectionStatusChange(enumSDKConnectionState iStatus)
		{
			base.OnConnectionStatusChange(iStatus);

			// Calls from other threads are re-posted to the UI thread before any item or button is
			// touched.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new BaseControl.OnConnectionStatusChangeDelegate(this.OnConnectionStatusChange), new object[] { iStatus });
			}
			else
			{
				foreach (clsDeviceValueStateList i in this.m_DeviceValueStateList)
				{
					this.UpdateButtonDifferentStateVisible(i);
				}
			}
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			// Keeps the control at least as wide as its buttons need.
			if (base.Width < OriginalWidth)
			{
				base.Width = OriginalWidth;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// The control is selectable, so a click anywhere moves focus to it.
			this.Focus();
		}

		/// <summary>
		/// Shows the display of the first checked button, normally the first one added, and then
		/// initializes every state list with the component manager.
		/// </summary>
		protected override void OnInitialised()
		{
			if (this.DisplayManager != null)
			{
				foreach (ctrlTreeButton i in this.m_ButtonList)
				{
					if (i.Checked == true)
					{
						this.DisplayManager.ShowDisplay(((clsDisplayItem)i.Tag).VariableName);
						break;
					}
				}
			}

			if (this.ComponentManager != null)
			{
				foreach (clsDeviceValueStateList i in this.m_DeviceValueStateList)
				{
					i.Initialize(this.ComponentManager);
				}
			}

			base.OnInitialised();
		}

		/// <summary>
		/// Sets the caption on every matching item at both levels, not just the first, and raises
		/// LabelUpdate for each.
		/// </summary>
		private void OnLabelUpdate(string variablename, string label)
		{
			lock (this.m_LockObject)
			{
				foreach (clsDisplayItem i in this.m_ItemList)
				{
					if (i.VariableName == variablename)
					{
						i.Caption = label;

						if (this._LabelUpdate != null)
						{
							this._LabelUpdate(i, new EventArgs());
						}
					}
					foreach (clsDisplayItem j in i.ChildList)
					{
						if (j.VariableName == variablename)
						{
							j.Caption = label;
							if (this._LabelUpdate != null)
							{
								this._LabelUpdate(j, new EventArgs());
							}
						}
					}
				}
			}
		}

		private void TreeButton_CheckChanged(object sender, EventArgs e)
		{
			ctrlTreeButton button = sender as ctrlTreeButton;
			if (button != null)
			{
				if (button.Checked == true)
				{
					// Focus moves only when the display was actually shown; a focus failure is
					// ignored.
					if (this.DisplayManager.ShowDisplay(((clsDisplayItem)button.Tag).VariableName))
					{
						try
						{
							button.Focus();
						}
						catch
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Compares against both VariableName and DisplayName, checking each level-0 item and then
		/// its children before the next level-0 item; returns null when nothing matches.
		/// </summary>
		public clsDisplayItem GetBaseItem(string variablename)
		{
			clsDisplayItem retval = null;
			lock (this.m_LockObject)
			{
				foreach (clsDisplayItem i in this.m_ItemList)
				{
					if ((i.VariableName == variablename) || (i.DisplayName == variablename))
					{
						retval = i;
						break;
					}
					foreach (clsDisplayItem j in i.ChildList)
					{
						if ((j.VariableName == variablename) || (j.DisplayName == variablename))
						{
							retval = j;
							break;
						}
					}

					if (retval != null)
					{
						break;
					}
				}
			}
			return retval;
		}

		public void Add(string variablename, int nodelevel)
		{
			// Uses the variable name as the display name, with no observed values.
			this.Add(variablename, nodelevel, variablename, new string[0]);
		}

		public void Add(string variablename, int nodelevel, string displayname, params string[] differenceobservevaluelist)
		{
			clsDisplayItem item = new clsDisplayItem(variablename, nodelevel, displayname);

			if (item.NodeLevel == 0)
			{
				ctrlTreeButton button = new ctrlTreeButton();
				button.Width = base.Width;
				// Only the first button is checked, and this happens before the CheckChanged
				// handler is attached, so nothing is shown at this point.
				if (base.Controls.Count == 0)
				{
					button.Checked = true;
				}
				// Docked at the top and brought to front, so each new button is laid out below the
				// earlier ones, in the order they were added.
				button.Dock = DockStyle.Top;
				base.SuspendLayout();
				base.Controls.Add(button);
				button.Tag = item;
				button.VariableName = variablename;
				button.SupportDifferentStateIcon = this.m_SupportDifferentStateIcon;

				base.ResumeLayout(false);

				this.m_ButtonList.Add(button);
				lock (this.m_LockObject)
				{
					this.m_ItemList.Add(item);
				}
				button.CheckChanged += new EventHandler<EventArgs>(this.TreeButton_CheckChanged);
				button.BringToFront();

				if (this.ComponentManager != null)
				{
					(button as IBaseVariableManager).InitializeControl(this.ComponentManager, this.DisplayManager);
				}

				// Grows the scroll height by each button's height so every button can be scrolled
				// into view.
				base.AutoScrollMinSize = new Size(0, base.AutoScrollMinSize.Height + button.Height);
			}
			else
			{
				lock (this.m_LockObject)
				{
					// A child added before any level-0 item is not stored in the tree.
					if (this.m_ItemList.Count > 0)
					{
						this.m_ItemList[this.m_ItemList.Count - 1].ChildList.Add(item);
					}
				}
			}

			// Started once the item is in the tree, so that a value the control system reports at
			// once can mark it.
			if (differenceobservevaluelist != null)
			{
				clsDeviceValueStateList list = new clsDeviceValueStateList(variablename, differenceobservevaluelist);

				list.DifferentValueCountChanged += new EventHandler(this.DeviceValueStateList_DifferentValueCountChanged);

				this.m_DeviceValueStateList.Add(list);

				if (this.ComponentManager != null)
				{
					list.Initialize(this.ComponentManager);
				}
			}

			// Every item registers the label observer, whatever its level.
			this.AddSDKLabelObserver(item.VariableName, this.m_UpdateDelegate);
		}

		/// <summary>
		/// Matches buttons by VariableName and changes only the first match; children have no
		/// buttons.
		/// </summary>
		public void SetChangeSign(string displayname, bool changeflag)
		{
			foreach (ctrlTreeButton i in this.m_ButtonList)
			{
				if (i.VariableName == displayname)
				{
					i.ChangeSignVisible = changeflag;
					break;
				}
			}
		}

		/// <summary>
		/// Only moves focus to the button; its checked state does not change.
		/// </summary>
		public void SetSelectedDisplay(string displayname)
		{
			foreach (ctrlTreeButton i in this.m_ButtonList)
			{
				if (i.VariableName == displayname)
				{
					try
					{
						i.Focus();
						break;
					}
					catch
					{
						break;
					}
				}
			}
		}

		#region Properties

		public bool SupportDifferentStateIcon
		{
			get
			{
				return this.m_SupportDifferentStateIcon;
			}
			set
			{
				this.m_SupportDifferentStateIcon = value;
			}
		}

		/// <summary>
		/// Gets the original width (including border).
		/// </summary>
		public int OriginalWidth
		{
			get
			{
				// With a Left of 3 and a client width of 180 on the first control in the
				// collection, this gives 186; with no controls, it is the current width.
				int retval = base.Width;
				if ((base.Controls != null) && (base.Controls.Count > 0))
				{
					Control myControl = base.Controls[0];
					retval = (2 * myControl.Left) + myControl.ClientRectangle.Width;
				}
				return retval;
			}
		}

		#endregion

		/// <summary>
		/// Re-evaluates the different-state flag for the list whose count changed.
		/// </summary>
		private void DeviceValueStateList_DifferentValueCountChanged(object sender, EventArgs e)
		{
			clsDeviceValueStateList list = sender as clsDeviceValueStateList;
			if (list != null)
			{
				this.UpdateButtonDifferentStateVisible(list);
			}
		}
	}
}
