/*
 * Checks what ctrlBar and PFTabControl paint as variable V of a MemoryControlSystem changes, with
 * every test running once for each of the two types. Bar builds the control on a form, shows it
 * and initializes it with the control system; after that, values set with SetValue reach the
 * control through its observers. Pixel renders the control into a bitmap and samples one pixel in
 * its middle row. Near accepts a colour that is within 11 of the expected one in each channel.
 * Parallel test runs are disabled for the assembly, so the tests' forms are never in use at the
 * same time.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using SELBERO.BaseUI;
using SELBERO.PF.BaseUi.UI.Controls;
using CWGenericSDKModule;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The state bars (ctrlBar and PFTabControl) on a shown form, following variable "V" of the
	/// in-memory control system, read through their painted pixels.
	/// </summary>
	public class BarTests : IDisposable
	{
		/// <summary>
		/// The grey of an invalid variable; it is also what the bar shows before any value has
		/// arrived.
		/// </summary>
		private static readonly Color CGRAY_INVALID = Color.FromArgb(200, 200, 200);
		/// <summary>
		/// The grey of a valid zero value.
		/// </summary>
		private static readonly Color CGRAY = Color.FromArgb(220, 220, 220);
		private static readonly Color CYELLOW = Color.FromArgb(230, 230, 0);
		private static readonly Color CGREEN = Color.FromArgb(0, 255, 0);
		private static readonly Color CBLUE = Color.FromArgb(80, 80, 255);
		private static readonly Color CWHITE = Color.FromArgb(255, 255, 255);

		private Form m_Form = new Form();
		private MemoryControlSystem m_ControlSystem = new MemoryControlSystem();

		public void Dispose()
		{
			this.m_Form.Dispose();
		}

		private dynamic Bar(Type type)
		{
			dynamic bar = Activator.CreateInstance(type);
			bar.VariableName = "V";
			bar.SetBounds(10, 10, 100, 20);
			// Magenta matches none of the expected colours, so a bar left unfilled cannot pass as
			// grey.
			this.m_Form.BackColor = Color.Magenta;
			this.m_Form.Controls.Add(bar);
			// The form is shown, which creates the window handles, before InitializeControl hands
			// the bar the control system; no display manager is given.
			this.m_Form.Show();
			((IBaseVariableManager)bar).InitializeControl(this.m_ControlSystem, null);
			return bar;
		}

		/// <summary>
		/// The pixel at the right edge inside the border, where the gradient shows the pure edge
		/// colour, or at x.
		/// </summary>
		private static Color Pixel(Control bar, int x = -1)
		{
			using (Bitmap bitmap = new Bitmap(bar.Width, bar.Height))
			{
				bar.DrawToBitmap(bitmap, new Rectangle(0, 0, bar.Width, bar.Height));
				// By default x = Width - 2, which is 98 for the 100-pixel bar. y is the middle
				// row, 10 for a height of 20.
				return bitmap.GetPixel((x < 0) ? bar.Width - 2 : x, bar.Height / 2);
			}
		}

		private static bool Near(Color expected, Color actual)
		{
			// Each channel may differ by up to 11, so (5, 250, 3) still counts as CGREEN.
			return (Math.Abs(expected.R - actual.R) < 12) && (Math.Abs(expected.G - actual.G) < 12) && (Math.Abs(expected.B - actual.B) < 12);
		}

		private static void AssertColor(Color expected, Color actual)
		{
			Assert.True(Near(expected, actual), "expected " + expected + ", painted " + actual);
		}

		[Theory]
		[InlineData(typeof(ctrlBar))]
		[InlineData(typeof(PFTabControl))]
		public void AValueSetFromAnotherThreadRecoloursTheBar(Type type)
		{
			Control bar = this.Bar(type);
			AssertColor(CGRAY_INVALID, Pixel(bar));

			// The value is set on this other thread. Join only waits for the setting, so messages
			// are then pumped with DoEvents, up to 100 times, until the bar shows green.
			Thread thread = new Thread(() => this.m_ControlSystem.SetValue("V", 2));
			thread.Start();
			thread.Join();
			for (int i = 0; (i < 100) && !Near(CGREEN, Pixel(bar)); i++)
			{
				Application.DoEvents();
			}
			AssertColor(CGREEN, Pixel(bar));
		}

		/// <summary>
		/// 0x12 and -1 have the low four bits 2 and 15. The 0x12 row expects the same green that
		/// the value 2 gives in the other-thread test.
		/// </summary>
		[Theory]
		[InlineData(typeof(ctrlBar), 1, 0, 0xDCDCDC)]
		[InlineData(typeof(ctrlBar), 0, 1, 0xE6E600)]
		[InlineData(typeof(ctrlBar), 0, 3, 0x5050FF)]
		[InlineData(typeof(ctrlBar), 0, 4, 0xFFFFFF)]
		[InlineData(typeof(ctrlBar), 0, -1, 0xFF0000)]
		[InlineData(typeof(ctrlBar), 0, 0x12, 0x00FF00)]
		[InlineData(typeof(PFTabControl), 1, 0, 0xDCDCDC)]
		[InlineData(typeof(PFTabControl), 0, 1, 0xE6E600)]
		[InlineData(typeof(PFTabControl), 0, 3, 0x5050FF)]
		[InlineData(typeof(PFTabControl), 0, 4, 0xFFFFFF)]
		[InlineData(typeof(PFTabControl), 0, -1, 0xFF0000)]
		[InlineData(typeof(PFTabControl), 0, 0x12, 0x00FF00)]
		public void TheLowFourBitsOfTheValuePickTheColour(Type type, int before, int value, int rgb)
		{
			Control bar = this.Bar(type);
			// A different value is set first, so the tested value is a change and gets drawn.
			this.m_ControlSystem.SetValue("V", before);
			this.m_ControlSystem.SetValue("V", value);
			AssertColor(Color.FromArgb(rgb), Pixel(bar));
		}

		[Theory]
		[InlineData(typeof(ctrlBar))]
		[InlineData(typeof(PFTabControl))]
		public void FixColorReplacesEveryNonZeroValueFromTheNextChangedValueOn(Type type)
		{
			dynamic bar = this.Bar(type);
			this.m_ControlSystem.SetValue("V", 1);
			// After FixColor = 3, the non-zero value 5 paints CBLUE, the colour that value 3 gives
			// in the rows above, while 0 still paints grey.
			bar.FixColor = 3;
			// An unchanged value is not drawn again, so the new FixColor waits for a change.
			this.m_ControlSystem.SetValue("V", 1);
			AssertColor(CYELLOW, Pixel(bar));
			this.m_ControlSystem.SetValue("V", 5);
			AssertColor(CBLUE, Pixel(bar));
			this.m_ControlSystem.SetValue("V", 0);
			AssertColor(CGRAY, Pixel(bar));
		}

		[Theory]
		[InlineData(typeof(ctrlBar))]
		[InlineData(typeof(PFTabControl))]
		public void AnInvalidVariableIsGreyUntilValidAgain(Type type)
		{
			dynamic bar = this.Bar(type);
			bar.FixColor = 4;
			this.m_ControlSystem.SetValue("V", 2);
			// An invalid variable paints CGRAY_INVALID over both the value 2 and FixColor 4; once
			// valid again, the bar paints white, the colour of 4.
			this.m_ControlSystem.SetValid("V", false);
			AssertColor(CGRAY_INVALID, Pixel(bar));
			this.m_ControlSystem.SetValid("V", true);
			AssertColor(CWHITE, Pixel(bar));
		}

		[Theory]
		[InlineData(typeof(ctrlBar))]
		[InlineData(typeof(PFTabControl))]
		public void GrayTransparentLeavesOnlyAGreyBarUnfilled(Type type)
		{
			dynamic bar = this.Bar(type);
			// With GrayTransparent set, a non-zero value still fills the bar, but the value 0
			// paints neither of the two greys.
			bar.GrayTransparent = true;
			this.m_ControlSystem.SetValue("V", 2);
			AssertColor(CGREEN, Pixel(bar));
			this.m_ControlSystem.SetValue("V", 0);
			Assert.NotEqual(CGRAY.ToArgb(), Pixel(bar).ToArgb());
			Assert.NotEqual(CGRAY_INVALID.ToArgb(), Pixel(bar).ToArgb());
		}

		[Theory]
		[InlineData(typeof(ctrlBar))]
		[InlineData(typeof(PFTabControl))]
		public void BorderAndDividersAreDrawnInBlack(Type type)
		{
			dynamic bar = this.Bar(type);
			this.m_ControlSystem.SetValue("V", 2);
			// The position set with index 0 is expected to paint black at x 40; the one set with
			// index 4 at x 60 is not.
			bar.SetBarPos(0, 40);
			bar.SetBarPos(4, 60);
			Assert.Equal(Color.Black.ToArgb(), Pixel(bar, 0).ToArgb());
			Assert.Equal(Color.Black.ToArgb(), Pixel(bar, 40).ToArgb());
			Assert.NotEqual(Color.Black.ToArgb(), Pixel(bar, 60).ToArgb());
			// x = 0 is the border column, and without DrawBorder it is no longer black.
			bar.DrawBorder = false;
			Assert.NotEqual(Color.Black.ToArgb(), Pixel(bar, 0).ToArgb());
		}
	}
}
