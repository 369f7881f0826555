// Stand-in for the base UI framework SELBERO.BaseUI: the interfaces, enums and plain base
// controls that the library's code uses. BaseControl.cs holds its user control.
using System.Windows.Forms;

using SDKTYPELIBLib;
using CWGenericSDKModule;

namespace SELBERO.BaseUI
{
	public enum enumHandling
	{
		Combined
	}

	public enum enumWriteValueMode
	{
		WriteValueModeSingle
	}

	public enum enumSDKLabelUsage
	{
		Label
	}

	public delegate void DelegateOnChanged(object sender, System.EventArgs e);

	/// <summary>
	/// Implemented by the program that uses the library: shows the display of the given name.
	/// </summary>
	public interface IBaseDisplayManager
	{
		bool ShowDisplay(string name);
	}

	public interface IBaseVariableManager
	{
		void OnConnectionStatusChange(enumSDKConnectionState iStatus);
		void InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager);
		void Lock();
		void Unlock();
	}

	public interface IBaseVariable
	{
		bool UseHandling { get; set; }
		enumHandling Handling { get; set; }
		event DelegateOnChanged OnChanged;
		bool ShowToBeWrittenState { get; set; }
		enumWriteValueMode WriteValueMode { get; set; }
		bool ValidateVariable();
		string VariableName { get; set; }
		enumSDKAccessType AccessType { get; set; }
		enumSDKLabelUsage LabelUsage { get; set; }
		bool AutoWrite { get; set; }
		bool WriteValue();
		bool UseValidity { get; set; }
		bool DiscardUnsavedChanges();
		bool GetValue(ref object value);
		bool SetValue(object value);
	}
}

namespace SELBERO.BaseUI.GenericControl
{
	public class BaseGroupBox : GroupBox
	{
	}

	public class BaseCheckBox : CheckBox
	{
	}

	public class BaseRadioButton : RadioButton
	{
	}
}
