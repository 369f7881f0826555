// Stand-in for the control-system SDK module CWGenericSDKModule: the observer types that the
// library's code uses. MemoryControlSystem.cs plays the control system behind them.
using System.Threading;

using SDKTYPELIBLib;

namespace CWGenericSDKModule
{
	public interface IXPObserverCallback
	{
		void OnUpdate(int iVariable, enumSDKStdAttributeObserver enObserver, object newValue);
	}

	public interface IXPComponentManager
	{
		void AddComponent(string name, CWSingleObserver component);
	}

	public static class SDKComponentObserverDesc
	{
		private static int m_LastId = 0;

		public static int GetNextId()
		{
			return Interlocked.Increment(ref m_LastId);
		}
	}

	/// <summary>
	/// Observes the given attributes of one variable and hands each update on to the callback,
	/// with the observer's id.
	/// </summary>
	public class CWSingleObserver
	{
		private string m_Variable;
		private IXPObserverCallback m_Callback;
		private int m_Id;
		private enumSDKStdAttributeObserver[] m_Attributes;

		public CWSingleObserver(enumSDKAccessType accesstype, string variable, IXPObserverCallback callback, int id, params enumSDKStdAttributeObserver[] attributes)
		{
			this.m_Variable = variable;
			this.m_Callback = callback;
			this.m_Id = id;
			this.m_Attributes = attributes;
		}

		public string Variable
		{
			get
			{
				return this.m_Variable;
			}
		}

		/// <summary>
		/// Passes the update on when this observer asked for the attribute.
		/// </summary>
		internal void Notify(enumSDKStdAttributeObserver attribute, object value)
		{
			if (System.Array.IndexOf(this.m_Attributes, attribute) >= 0)
			{
				this.m_Callback.OnUpdate(this.m_Id, attribute, value);
			}
		}
	}
}
