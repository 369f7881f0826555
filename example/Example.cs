// Example: does the host program's part for the library's controls, on the in-memory control
// system from stubs/. Each line NAME=VALUE on standard input sets that variable's value.
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using SELBERO.BaseUI;
using SELBERO.PF.BaseUi.UI.Controls;
using SDKTYPELIBLib;
using CWGenericSDKModule;

namespace Example
{
	public class ExampleForm : Form, IBaseDisplayManager
	{
		/// <summary>
		/// Every control on the form uses this control system. Labels and values stored on it are
		/// replayed to each observer as it registers, so the labels set below, before the controls
		/// are initialized, still reach them.
		/// </summary>
		private MemoryControlSystem m_ControlSystem = new MemoryControlSystem();
		private Label m_DisplayLabel = new Label();

		public ExampleForm()
		{
			this.Text = "Control library example";
			this.ClientSize = new Size(490, 230);

			ctrlTreeControl tree = new ctrlTreeControl();
			tree.Dock = DockStyle.Left;
			// Add takes the variable whose label the button shows, the item's level and the
			// display to show, then any variables whose non-zero values mark the item. PUMP1 at
			// level 1 goes under PUMPS, the last level-0 item before it.
			tree.Add("MAIN", 0, "MainScreen");
			tree.Add("PUMPS", 0, "PumpScreen", "PUMP1_FAULT", "PUMP2_FAULT");
			tree.Add("PUMP1", 1, "Pump1Screen");
			tree.Add("VALVES", 0);
			this.m_ControlSystem.SetLabel("MAIN", "Main");
			this.m_ControlSystem.SetLabel("PUMPS", "Pumps");
			this.m_ControlSystem.SetLabel("PUMP1", "Pump 1");
			this.m_ControlSystem.SetLabel("VALVES", "Valves");

			this.m_DisplayLabel.SetBounds(230, 10, 250, 20);

			ctrlBar bar = new ctrlBar();
			bar.VariableName = "BAR";
			bar.SetBounds(230, 40, 240, 24);
			bar.SetBarPos(0, 120);

			PFTabControl tab = new PFTabControl();
			tab.VariableName = "TAB";
			tab.SetBounds(230, 74, 240, 24);

			PFBaseGroupBox group = new PFBaseGroupBox();
			group.Text = "Mode";
			group.SetBounds(230, 108, 240, 110);
			PFRadioButton auto = new PFRadioButton();
			auto.Text = "Auto";
			auto.Checked = true;
			auto.SetBounds(10, 20, 100, 24);
			PFRadioButton manual = new PFRadioButton();
			manual.Text = "Manual";
			manual.PressedBackColor = Color.LightSkyBlue;
			manual.SetBounds(10, 48, 100, 24);
			PFCheckBox locked = new PFCheckBox();
			locked.Text = "Locked";
			locked.SetBounds(10, 76, 100, 24);
			group.Controls.AddRange(new Control[] { auto, manual, locked });

			this.Controls.AddRange(new Control[] { this.m_DisplayLabel, bar, tab, group, tree });
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			foreach (Control i in this.Controls)
			{
				IBaseVariableManager manager = i as IBaseVariableManager;
				if (manager != null)
				{
					// Only the form's direct children are visited here. The display manager is
					// this form, so a checked tree button ends in ShowDisplay. The tree marks
					// differences only while the connection is on, hence the CS_ON that follows.
					manager.InitializeControl(this.m_ControlSystem, this);
					manager.OnConnectionStatusChange(enumSDKConnectionState.CS_ON);
				}
			}
			Thread reader = new Thread(this.ReadInput);
			// A background thread lets the process end when the form closes, even while ReadLine
			// is still waiting.
			reader.IsBackground = true;
			reader.Start();
		}

		public bool ShowDisplay(string name)
		{
			this.m_DisplayLabel.Text = "Display: " + name;
			return true;
		}

		/// <summary>
		/// Plays the control system: runs on its own thread, as the SDK's updates do.
		/// </summary>
		private void ReadInput()
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				// A line such as "BAR = 2" gives the name BAR and the value 2. A line without
				// exactly one '=', or with a non-integer value such as "TAB=on", is skipped.
				string[] parts = line.Split('=');
				int value;
				if ((parts.Length == 2) && int.TryParse(parts[1].Trim(), out value))
				{
					// Observers are notified on this reader thread, not on the UI thread.
					this.m_ControlSystem.SetValue(parts[0].Trim(), value);
				}
			}
		}

		[STAThread]
		public static void Main()
		{
			Application.Run(new ExampleForm());
		}
	}
}
