/*
 * Keeps admin panel tabs in a CollectionBase list, found by position or by TabID, and reorders
 * them in place by their Order value through CompareTo.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Globalization;

public class AdminPanelTabCollection : CollectionBase 
{

	public AdminPanelTabCollection()
	{
	}
	
	public AdminPanelTab this[int index]
	{
		get
		{
			return (AdminPanelTab)List[index];
		}
		set
		{
			List[index] = value;
		}
	}

	/// <summary>
	/// Matches TabID ignoring case under the invariant culture and returns the first match, or null
	/// when no tab matches.
	/// </summary>
	public AdminPanelTab this[string ID]
	{
		get
		{
			foreach (AdminPanelTab tab in List)
			{
				if (String.Compare(tab.TabID, ID, true, CultureInfo.InvariantCulture) == 0)
				{
					return tab;
				}
			}
			return null;
		}
	}

	public int Add(AdminPanelTab tab)
	{
		return List.Add(tab);
	}

	public int IndexOf(AdminPanelTab tab)
	{
		return List.IndexOf(tab);
	}

	/// <summary>
	/// An unknown ID yields null from the lookup, so IndexOf then returns -1.
	/// </summary>
	public int IndexOf(string ID)
	{
		AdminPanelTab tab = this[ID];
		return List.IndexOf(tab);
	}

	public void Insert(int index, AdminPanelTab tab)
	{
		List.Insert(index, tab);
	}

	public void Remove(AdminPanelTab tab)
	{
		List.Remove(tab);
	}

	public bool Contains(AdminPanelTab tab)
	{
		return List.Contains(tab);
	}


	/// <summary>
	/// Compares every pair (i, j), including j after i, for n squared comparisons; with asc it
	/// swaps when tabs[j] has the lower Order, otherwise when it has the higher one.
	/// </summary>
	public static void Sort(AdminPanelTabCollection tabs,bool asc)
	{
		for (int i = 0; i < tabs.Count; i++)
		{
			for (int j = 0; j < tabs.Count; j++)
			{
				int result = tabs[j].CompareTo(tabs[i]);	
				if (result < 0 & asc)
				{						
					AdminPanelTab temp = tabs[j];
					tabs[j] = tabs[i];
					tabs[i] = temp;
				}
				if (result > 0 && !asc)
				{								
					AdminPanelTab temp = tabs[j];
					tabs[j] = tabs[i];
					tabs[i] = temp;
				}
			}
		}

	}
}
