// Stand-in for the base UI framework's BaseControl: a user control that takes the component and
// display manager, passes them on to its child controls and delivers variable labels.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SDKTYPELIBLib;
using CWGenericSDKModule;

namespace SELBERO.BaseUI.GenericControl
{
	public class BaseControl : UserControl, IBaseVariableManager
	{
		public delegate void OnLabelUpdateDelegate(string variablename, string label);
		public delegate void OnConnectionStatusChangeDelegate(enumSDKConnectionState iStatus);

		private IXPComponentManager m_ComponentManager = null;
		private IBaseDisplayManager m_DisplayManager = null;
		private enumSDKConnectionState m_ConnectionStatus = enumSDKConnectionState.CS_OFF;
		// Label observers asked for before a component manager was there.
		private List<KeyValuePair<string, CWSingleObserver>> m_PendingObservers = new List<KeyValuePair<string, CWSingleObserver>>();

		protected IXPComponentManager ComponentManager
		{
			get
			{
				return this.m_ComponentManager;
			}
		}

		protected IBaseDisplayManager DisplayManager
		{
			get
			{
				return this.m_DisplayManager;
			}
		}

		protected enumSDKConnectionState ConnectionStatus
		{
			get
			{
				return this.m_ConnectionStatus;
			}
		}

		/// <summary>
		/// Observes the label of the variable; each label calls labelupdate on the UI thread.
		/// </summary>
		protected void AddSDKLabelObserver(string variablename, OnLabelUpdateDelegate labelupdate)
		{
			int id = SDKComponentObserverDesc.GetNextId();
			CWSingleObserver observer = new CWSingleObserver(enumSDKAccessType.enSDKREGISTER_G_ACCESS, variablename, new LabelCallback(this, variablename, labelupdate), id, enumSDKStdAttributeObserver.enSTDSDK_A_LABEL);
			if (this.m_ComponentManager != null)
			{
				this.m_ComponentManager.AddComponent(Convert.ToString(id), observer);
			}
			else
			{
				this.m_PendingObservers.Add(new KeyValuePair<string, CWSingleObserver>(Convert.ToString(id), observer));
			}
		}

		protected virtual void OnInitialised()
		{
		}

		protected virtual void OnConnectionStatusChange(enumSDKConnectionState iStatus)
		{
			this.m_ConnectionStatus = iStatus;
		}

		void IBaseVariableManager.OnConnectionStatusChange(enumSDKConnectionState iStatus)
		{
			this.OnConnectionStatusChange(iStatus);
		}

		void IBaseVariableManager.InitializeControl(IXPComponentManager componentmanager, IBaseDisplayManager displaymanager)
		{
			if (this.m_ComponentManager == null)
			{
				this.m_ComponentManager = componentmanager;
				this.m_DisplayManager = displaymanager;
				foreach (KeyValuePair<string, CWSingleObserver> i in this.m_PendingObservers)
				{
					componentmanager.AddComponent(i.Key, i.Value);
				}
				this.m_PendingObservers.Clear();
				foreach (Control i in this.Controls)
				{
					IBaseVariableManager manager = i as IBaseVariableManager;
					if (manager != null)
					{
						manager.InitializeControl(componentmanager, displaymanager);
					}
				}
				this.OnInitialised();
			}
		}

		void IBaseVariableManager.Lock()
		{
		}

		void IBaseVariableManager.Unlock()
		{
		}

		private class LabelCallback : IXPObserverCallback
		{
			private Control m_Control;
			private string m_VariableName;
			private OnLabelUpdateDelegate m_LabelUpdate;

			public LabelCallback(Control control, string variablename, OnLabelUpdateDelegate labelupdate)
			{
				this.m_Control = control;
				this.m_VariableName = variablename;
				this.m_LabelUpdate = labelupdate;
			}

			public void OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
			{
				if (this.m_Control.InvokeRequired)
				{
					this.m_Control.BeginInvoke(this.m_LabelUpdate, this.m_VariableName, Convert.ToString(newValue));
				}
				else
				{
					this.m_LabelUpdate(this.m_VariableName, Convert.ToString(newValue));
				}
			}
		}
	}
}
