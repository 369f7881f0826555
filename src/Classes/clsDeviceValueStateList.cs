/*
 * Counts how many of a list of variables currently hold a non-zero value, and raises
 * DifferentValueCountChanged when that count moves. Initialize must run first: it registers one
 * value observer per variable with the given component manager. Each observer's id then arrives in
 * OnUpdate, which adds the id to the set of non-zero ids or removes it, under m_LockObject. The
 * event fires outside the lock, on whatever thread delivered the update.
 */
using System;
using System.Collections.Generic;

using SDKTYPELIBLib;
using CWGenericSDKModule;

namespace SELBERO.PF.BaseUi.Classes
{
	/// <summary>
	/// Watches the values of a list of variables; a variable counts as different while its value
	/// is non-zero.
	/// </summary>
	public class clsDeviceValueStateList : IXPObserverCallback
	{
		private string m_DisplayName;
		private string[] m_VariableList;
		// Observer ids of the variables that are different now.
		private List<int> m_DifferentList = new List<int>();
		private object m_LockObject = new object();

		public clsDeviceValueStateList(string displayname, string[] variablelist)
		{
			this.m_DisplayName = displayname;
			this.m_VariableList = variablelist;
		}

		public event EventHandler DifferentValueCountChanged;

		public string DisplayName
		{
			get
			{
				return this.m_DisplayName;
			}
		}

		public int DifferentValueCount
		{
			get
			{
				lock (this.m_LockObject)
				{
					return this.m_DifferentList.Count;
				}
			}
		}

		public void Initialize(IXPComponentManager componentmanager)
		{
			foreach (string i in this.m_VariableList)
			{
				// Each variable gets its own observer id, which comes back as iVariable in
				// OnUpdate, so a name listed twice gets two ids and is counted twice.
				int id = SDKComponentObserverDesc.GetNextId();
				componentmanager.AddComponent(Convert.ToString(id), new CWSingleObserver(enumSDKAccessType.enSDKREGISTER_G_ACCESS, i, this, id, enumSDKStdAttributeObserver.enSTDSDK_A_VALUE));
			}
		}

		void IXPObserverCallback.OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue)
		{
			// Any value that converts to a non-zero integer counts, for example 3 or -1; null
			// converts to 0 and so does not count.
			bool different = (Convert.ToInt32(newValue) != 0);
			bool changed = false;
			lock (this.m_LockObject)
			{
				// Only a switch between zero and non-zero changes the list, so 3 followed by 5
				// raises nothing.
				if (different != this.m_DifferentList.Contains(iVariable))
				{
					if (different)
					{
						this.m_DifferentList.Add(iVariable);
					}
					else
					{
						this.m_DifferentList.Remove(iVariable);
					}
					changed = true;
				}
			}
			if (changed && (this.DifferentValueCountChanged != null))
			{
				this.DifferentValueCountChanged(this, new EventArgs());
			}
		}
	}
}
