/*
 * Drives a ctrlTreeControl on a shown form against a MemoryControlSystem. The test class itself
 * acts as display manager, recording each name passed to ShowDisplay and each item sent through
 * the LabelUpdate event. Items are added with Add, Initialize then hands over the control system,
 * and Connect sets the connection state; the tests follow that order unless they check what
 * happens out of it. Button finds a side-menu button by its variable name, and Pixel samples one
 * painted pixel of a control in its middle row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using SELBERO.BaseUI;
using SELBERO.PF.BaseUi.Classes;
using SELBERO.PF.BaseUi.UI.Controls;
using SDKTYPELIBLib;
using CWGenericSDKModule;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The side menu on a shown form, joined to the in-memory control system and to a display
	/// manager that records what it is asked to show.
	/// </summary>
	public class TreeTests : IDisposable, IBaseDisplayManager
	{
		private Form m_Form = new Form();
		private ctrlTreeControl m_Tree = new ctrlTreeControl();
		private MemoryControlSystem m_ControlSystem = new MemoryControlSystem();
		private List<string> m_Shown = new List<string>();
		private List<clsDisplayItem> m_Updated = new List<clsDisplayItem>();

		public TreeTests()
		{
			this.m_Tree.Dock = DockStyle.Left;
			// LabelUpdate passes the changed item as the sender. The tests expect it both for a
			// new label and for a changed difference state.
			this.m_Tree.LabelUpdate += (sender, e) => this.m_Updated.Add((clsDisplayItem)sender);
			this.m_Form.Controls.Add(this.m_Tree);
			this.m_Form.Show();
		}

		public void Dispose()
		{
			this.m_Form.Dispose();
		}

		public bool ShowDisplay(string name)
		{
			this.m_Shown.Add(name);
			return true;
		}

		private void Initialize()
		{
			((IBaseVariableManager)this.m_Tree).InitializeControl(this.m_ControlSystem, this);
		}

		private void Connect(enumSDKConnectionState state)
		{
			((IBaseVariableManager)this.m_Tree).OnConnectionStatusChange(state);
		}

		private ctrlTreeButton Button(string variablename)
		{
			// Single throws when no button, or more than one, has that variable name, so a wrong
			// number of buttons fails the test here.
			return this.m_Tree.Controls.OfType<ctrlTreeButton>().Single(i => i.VariableName == variablename);
		}

		private static Color Pixel(Control control, int x)
		{
			using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
			{
				control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
				return bitmap.GetPixel(x, control.Height / 2);
			}
		}

		[Fact]
		public void TopLevelItemsGetDockedButtonsAndDeeperItemsGoUnderTheLastOne()
		{
			this.m_Tree.Add("A", 0, "ScreenA");
			this.m_Tree.Add("B", 0, "ScreenB");
			this.m_Tree.Add("B1", 1, "ScreenB1");

			// Only the two level-0 items become controls of the tree. B1 is kept as a child of B,
			// the last level-0 item added before it.
			Assert.Equal(2, this.m_Tree.Controls.Count);
			Assert.True(this.Button("A").Checked);
			Assert.False(this.Button("B").Checked);
			Assert.Equal(DockStyle.Top, this.Button("B").Dock);
			Assert.True(this.Button("A").Top < this.Button("B").Top);
			Assert.Empty(this.m_Tree.GetBaseItem("A").ChildList);
			Assert.Same(this.m_Tree.GetBaseItem("B1"), this.m_Tree.GetBaseItem("B").ChildList.Single());
			// GetBaseItem also finds an item by its display name.
			Assert.Equal("B1", this.m_Tree.GetBaseItem("ScreenB1").VariableName);
		}

		[Fact]
		public void TheCheckedButtonsDisplayIsShownAndFocused()
		{
			this.m_Tree.Add("A", 0, "ScreenA");
			this.m_Tree.Add("B", 0, "ScreenB");
			// Focused can only hold on the active form, so the form is activated before any check
			// of Focused.
			this.m_Form.Activate();
			this.Initialize();
			// Initializing shows the display of the first item, which starts checked. The names
			// recorded are the variable names A and B.
			Assert.Equal(new[] { "A" }, this.m_Shown);

			this.Button("B").Checked = true;
			Assert.Equal(new[] { "A", "B" }, this.m_Shown);
			Assert.False(this.Button("A").Checked);
			Assert.True(this.Button("B").Focused);

			this.m_Tree.SetSelectedDisplay("A");
			Assert.True(this.Button("A").Focused);
		}

		[Fact]
		public void ALabelBecomesTheCaptionOfEachItemOfItsVariableAndTheButtonText()
		{
			this.m_Tree.Add("A", 0, "ScreenA");
			this.m_Tree.Add("A", 1, "ScreenA1");
			this.Initialize();
			// Before a label arrives, the button shows the variable name and the item's caption
			// shows the display name.
			Assert.Equal("A", this.Button("A").Text);
			Assert.Equal("ScreenA", this.m_Tree.GetBaseItem("A").Caption);

			this.m_ControlSystem.SetLabel("A", "Alpha");
			clsDisplayItem item = this.m_Tree.GetBaseItem("A");
			// Both items of variable A, the level-0 one and its child, take the label, and each is
			// reported through LabelUpdate.
			Assert.Contains(item, this.m_Updated);
			Assert.Contains(item.ChildList[0], this.m_Updated);
			Assert.Equal("Alpha", item.ChildList[0].Caption);
			Assert.Equal("Alpha", item.Caption);
			Assert.Equal("Alpha", this.Button("A").Text);
		}

		[Fact]
		public void ANonZeroWatchedValueMarksTheItemWhileConnected()
		{
			this.m_Tree.Add("A", 0, "ScreenA", "W1", "W2");
			this.Initialize();
			this.Connect(enumSDKConnectionState.CS_ON);
			clsDisplayItem item = this.m_Tree.GetBaseItem("A");

			// The marker stays while any watched variable is non-zero. W1 = 3 sets it, W2 = 1
			// followed by W1 = 0 keeps it, and only W2 = 0 clears it.
			this.m_ControlSystem.SetValue("W1", 3);
			Assert.True(item.DifferentState);
			Assert.True(this.Button("A").DifferentStateVisible);
			// Exactly one LabelUpdate, for this item, follows the first change.
			Assert.Equal(new[] { item }, this.m_Updated);
			this.m_ControlSystem.SetValue("W2", 1);
			this.m_ControlSystem.SetValue("W1", 0);
			Assert.True(item.DifferentState);
			this.m_ControlSystem.SetValue("W2", 0);
			Assert.False(item.DifferentState);
			Assert.False(this.Button("A").DifferentStateVisible);

			this.m_ControlSystem.SetValue("W2", 1);
			// Going offline clears the marker even though W2 is still 1.
			this.Connect(enumSDKConnectionState.CS_OFF);
			Assert.False(item.DifferentState);
			Assert.False(this.Button("A").DifferentStateVisible);
		}

		[Fact]
		public void SetChangeSignShowsAndHidesTheSignApartFromTheMarker()
		{
			this.m_Tree.Add("A", 0, "ScreenA", "W1");
			this.m_Tree.Add("B", 0, "ScreenB");
			this.Initialize();
			this.Connect(enumSDKConnectionState.CS_ON);
			ctrlTreeButton button = this.Button("A");
			// x = 8 lies inside the 8-pixel orange square that ctrlTreeButton paints from x = 4
			// when the change sign shows.
			Color plain = Pixel(button, 8);

			this.m_Tree.SetChangeSign("A", true);
			Assert.True(button.ChangeSignVisible);
			Assert.NotEqual(plain, Pixel(button, 8));
			Assert.False(this.Button("B").ChangeSignVisible);
			this.m_ControlSystem.SetValue("W1", 1);
			// Width - 11 is the middle of the 10-pixel red marker painted from Width - 16, so the
			// sign and the marker show together.
			Assert.Equal(Color.Red.ToArgb(), Pixel(button, button.Width - 11).ToArgb());

			this.m_Tree.SetChangeSign("A", false);
			Assert.False(button.ChangeSignVisible);
			Assert.Equal(plain, Pixel(button, 8));
			// Hiding the sign leaves the marker on.
			Assert.True(button.DifferentStateVisible);
		}

		[Fact]
		public void AChildBeforeAnyTopLevelItemIsDroppedAndGetBaseItemTakesTheFirstMatch()
		{
			// X at level 1 has no level-0 item to go under, so it is dropped; GetBaseItem("X")
			// later finds B through its display name X.
			this.m_Tree.Add("X", 1, "ScreenX");
			this.m_Tree.Add("A", 0, "ScreenA");
			this.m_Tree.Add("A", 1, "ScreenA1");
			this.m_Tree.Add("B", 0, "X");

			// Of the two items of variable A, the level-0 one comes first.
			Assert.Equal("ScreenA", this.m_Tree.GetBaseItem("A").DisplayName);
			Assert.Equal("ScreenA1", this.m_Tree.GetBaseItem("ScreenA1").DisplayName);
			Assert.Equal("B", this.m_Tree.GetBaseItem("X").VariableName);
		}

		[Fact]
		public void TheMarkerWaitsForTheConnectionAndTheSupportFlag()
		{
			this.m_Tree.SupportDifferentStateIcon = false;
			this.m_Tree.Add("A", 0, "ScreenA", "W1");
			this.Initialize();
			// A value set before the connection is on does not mark the item; connecting picks up
			// the stored value.
			this.m_ControlSystem.SetValue("W1", 1);
			Assert.False(this.m_Tree.GetBaseItem("A").DifferentState);

			this.Connect(enumSDKConnectionState.CS_ON);
			Assert.True(this.m_Tree.GetBaseItem("A").DifferentState);
			Assert.True(this.Button("A").DifferentStateVisible);
			// With SupportDifferentStateIcon off, the button keeps DifferentStateVisible but
			// paints no red marker, because ctrlTreeButton paints the marker only when both flags
			// are set.
			Assert.NotEqual(Color.Red.ToArgb(), Pixel(this.Button("A"), this.Button("A").Width - 11).ToArgb());
		}

		[Fact]
		public void AnItemAddedAfterInitializeControlGetsItsLabelAndWatchesAtOnce()
		{
			this.Initialize();
			this.Connect(enumSDKConnectionState.CS_ON);
			// The label and the value are stored before the item exists. The control system
			// replays them when Add registers the item's observers, so they show at once.
			this.m_ControlSystem.SetLabel("A", "Alpha");
			this.m_ControlSystem.SetValue("W1", 1);
			this.m_Tree.Add("A", 0, "ScreenA", "W1");

			Assert.Equal("Alpha", this.m_Tree.GetBaseItem("A").Caption);
			Assert.Equal("Alpha", this.Button("A").Text);
			Assert.True(this.m_Tree.GetBaseItem("A").DifferentState);
		}
	}
}
