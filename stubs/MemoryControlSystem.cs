// Stand-in for the control system (the server that the SDK talks to): it holds its variables in
// memory. The host program, the example or a test, sets values, validity and labels on it.
using System.Collections.Generic;

using SDKTYPELIBLib;

namespace CWGenericSDKModule
{
	public class MemoryControlSystem : IXPComponentManager
	{
		// Variable name to the attributes set so far; a variable is valid until set otherwise.
		private Dictionary<string, Dictionary<enumSDKStdAttributeObserver, object>> m_Variables = new Dictionary<string, Dictionary<enumSDKStdAttributeObserver, object>>();
		private Dictionary<string, CWSingleObserver> m_Components = new Dictionary<string, CWSingleObserver>();
		private object m_LockObject = new object();

		/// <summary>
		/// Starts the observer: it gets the current state of its variable at once, then every change.
		/// </summary>
		public void AddComponent(string name, CWSingleObserver component)
		{
			Dictionary<enumSDKStdAttributeObserver, object> attributes = null;
			lock (this.m_LockObject)
			{
				this.m_Components[name] = component;
				if (this.m_Variables.TryGetValue(component.Variable, out attributes))
				{
					attributes = new Dictionary<enumSDKStdAttributeObserver, object>(attributes);
				}
			}
			if (attributes != null)
			{
				foreach (KeyValuePair<enumSDKStdAttributeObserver, object> i in attributes)
				{
					component.Notify(i.Key, i.Value);
				}
			}
		}

		public void SetValue(string variable, object value)
		{
			this.Set(variable, enumSDKStdAttributeObserver.enSTDSDK_A_VALUE, value);
		}

		public void SetValid(string variable, bool valid)
		{
			this.Set(variable, enumSDKStdAttributeObserver.enSTDSDK_A_VALID, valid);
		}

		public void SetLabel(string variable, string label)
		{
			this.Set(variable, enumSDKStdAttributeObserver.enSTDSDK_A_LABEL, label);
		}

		/// <summary>
		/// Stores the attribute and notifies its observers on the calling thread.
		/// </summary>
		private void Set(string variable, enumSDKStdAttributeObserver attribute, object value)
		{
			List<CWSingleObserver> observers = new List<CWSingleObserver>();
			lock (this.m_LockObject)
			{
				Dictionary<enumSDKStdAttributeObserver, object> attributes;
				if (!this.m_Variables.TryGetValue(variable, out attributes))
				{
					attributes = new Dictionary<enumSDKStdAttributeObserver, object>();
					attributes[enumSDKStdAttributeObserver.enSTDSDK_A_VALID] = true;
					this.m_Variables[variable] = attributes;
				}
				attributes[attribute] = value;
				foreach (CWSingleObserver i in this.m_Components.Values)
				{
					if (i.Variable == variable)
					{
						observers.Add(i);
					}
				}
			}
			foreach (CWSingleObserver i in observers)
			{
				i.Notify(attribute, value);
			}
		}
	}
}
