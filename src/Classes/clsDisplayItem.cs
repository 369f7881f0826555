using System;
using System.Collections.Generic;

namespace SELBERO.PF.BaseUi.Classes
{
	/// <summary>
	/// One item of the side menu: the variable whose label it shows, its level, and its display.
	/// </summary>
	public class clsDisplayItem
	{
		private string m_VariableName;
		private int m_NodeLevel;
		private string m_DisplayName;
		private string m_Caption;
		private bool m_DifferentState = false;
		private List<clsDisplayItem> m_ChildList = new List<clsDisplayItem>();

		public clsDisplayItem(string variablename, int nodelevel, string displayname)
		{
			this.m_VariableName = variablename;
			this.m_NodeLevel = nodelevel;
			this.m_DisplayName = displayname;
			this.m_Caption = displayname;
		}

		public string VariableName
		{
			get
			{
				return this.m_VariableName;
			}
		}

		public int NodeLevel
		{
			get
			{
				return this.m_NodeLevel;
			}
		}

		public string DisplayName
		{
			get
			{
				return this.m_DisplayName;
			}
		}

		/// <summary>
		/// The display name until the variable's label arrives.
		/// </summary>
		public string Caption
		{
			get
			{
				return this.m_Caption;
			}
			set
			{
				this.m_Caption = value;
			}
		}

		public bool DifferentState
		{
			get
			{
				return this.m_DifferentState;
			}
			set
			{
				this.m_DifferentState = value;
			}
		}

		public List<clsDisplayItem> ChildList
		{
			get
			{
				return this.m_ChildList;
			}
		}
	}
}
