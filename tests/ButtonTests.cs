/*
 * Checks how PFCheckBox, PFRadioButton and PFBaseGroupBox on a form show their state through the
 * properties of their WinForms base classes. The casts to CheckBox, RadioButton and GroupBox make
 * each read go to the base class's property, which is the value the base class paints with.
 * Disposing the form after each test also disposes the controls added to it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SELBERO.PF.BaseUi.UI.Controls;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The check box, the radio buttons and the group box on a form, read through the colour and
	/// style that their base classes show.
	/// </summary>
	public class ButtonTests : IDisposable
	{
		private Form m_Form = new Form();

		public void Dispose()
		{
			this.m_Form.Dispose();
		}

		[Fact]
		public void ACheckedCheckBoxShowsItsColourDarkenedAndFollowsItsParent()
		{
			PFCheckBox box = new PFCheckBox();
			this.m_Form.BackColor = Color.FromArgb(200, 100, 50);
			this.m_Form.Controls.Add(box);
			// Before it is checked, the box shows its parent's colour.
			Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), ((CheckBox)box).BackColor.ToArgb());

			box.Checked = true;
			// A checked box shows each channel at 85 percent, truncated: 200, 100, 50 becomes 170,
			// 85, 42, with 42.5 rounded down. It also follows a new form colour: 100, 200, 40
			// gives 85, 170, 34.
			Assert.Equal(Color.FromArgb(170, 85, 42).ToArgb(), ((CheckBox)box).BackColor.ToArgb());
			this.m_Form.BackColor = Color.FromArgb(100, 200, 40);
			Assert.Equal(Color.FromArgb(85, 170, 34).ToArgb(), ((CheckBox)box).BackColor.ToArgb());

			box.BackColor = Color.FromArgb(20, 40, 60);
			Assert.Equal(Color.FromArgb(17, 34, 51).ToArgb(), ((CheckBox)box).BackColor.ToArgb());
			box.Checked = false;
			// Unchecking brings back the box's own colour, unchanged.
			Assert.Equal(Color.FromArgb(20, 40, 60).ToArgb(), ((CheckBox)box).BackColor.ToArgb());
		}

		[Fact]
		public void ACheckedRadioButtonShowsItsPressedColourOrItsColourDarkened()
		{
			PFRadioButton first = new PFRadioButton();
			PFRadioButton second = new PFRadioButton();
			second.PressedBackColor = Color.Blue;
			this.m_Form.BackColor = Color.FromArgb(200, 100, 50);
			this.m_Form.Controls.AddRange(new Control[] { first, second });

			first.Checked = true;
			Assert.Equal(Color.FromArgb(170, 85, 42).ToArgb(), ((RadioButton)first).BackColor.ToArgb());
			// Checking the second button unchecks the first, which has the same parent and goes
			// back to the form colour. The second shows its PressedBackColor instead of a darkened
			// colour.
			second.Checked = true;
			Assert.Equal(Color.Blue.ToArgb(), ((RadioButton)second).BackColor.ToArgb());
			Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), ((RadioButton)first).BackColor.ToArgb());
		}

		[Fact]
		public void TheGroupBoxKeepsTheSystemStyleOnAShownForm()
		{
			PFBaseGroupBox box = new PFBaseGroupBox();
			box.FlatStyle = FlatStyle.Flat;
			this.m_Form.Controls.Add(box);
			this.m_Form.Show();

			Assert.True(box.IsHandleCreated);
			// FlatStyle.Flat, set before the handle exists, ends as FlatStyle.System once the form
			// is shown.
			Assert.Equal(FlatStyle.System, ((GroupBox)box).FlatStyle);
		}
	}
}
