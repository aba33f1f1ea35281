/*
 * Holds plug-in modules in a CollectionBase list, found by position or case-insensitive ModuleID,
 * and reorders them in place by Order.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Globalization;

public class ModuleCollection : CollectionBase 
{
	public ModuleCollection()
	{
	}
	
	public Module this[int index]
	{
		get
		{
			return (Module)List[index];
		}
		set
		{
			List[index] = value;
		}
	}

	/// <summary>
	/// Returns the first module whose ModuleID matches ignoring case, or null.
	/// </summary>
	public Module this[string ID]
	{
		get
		{
			foreach (Module module in List)
			{
				if (String.Compare(module.ModuleID, ID, true, CultureInfo.InvariantCulture) == 0)
				{
					return module;
				}
			}
			return null;
		}
	}

	public int Add(Module module)
	{
		return List.Add(module);
	}

	public int IndexOf(Module module)
	{
		return List.IndexOf(module);
	}

	public int IndexOf(string ID)
	{
		// An unknown ID gives null here, so IndexOf then returns -1.
		Module module = this[ID];
		return List.IndexOf(module);
	}

	public void Insert(int index, Module module)
	{
		List.Insert(index, module);
	}

	public void Remove(Module module)
	{
		List.Remove(module);
	}

	public bool Contains(Module module)
	{
		return List.Contains(module);
	}

	public void Sort(bool asc)
	{
		Sort(this, asc);
	}

	/// <summary>
	/// Compares every pair, including j after i. Example with asc and Orders 3,1,2: at i=1 it swaps
	/// 3 and 1 giving 1,3,2, then at i=2 it swaps 3 and 2 giving 1,2,3, so the result is ascending;
	/// without asc the opposite condition gives descending order.
	/// </summary>
	public static void Sort(ModuleCollection modules,bool asc)
	{
		for (int i = 0; i < modules.Count; i++)
		{
			for (int j = 0; j < modules.Count; j++)
			{
				int result = modules[j].CompareTo(modules[i]);	
				if (result > 0 & asc)
				{								
					Module temp = modules[j];
					modules[j] = modules[i];
					modules[i] = temp;
				}
				if (result < 0 && !asc)
				{								
					Module temp = modules[j];
					modules[j] = modules[i];
					modules[i] = temp;
				}
			}
		}

	}
	
}
