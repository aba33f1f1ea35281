using System;
using System.Web;
using System.Web.UI;
using WebMail;

public class AdminPanelTab : UserControl
{
	// Serves as a unique identifier of a tab
	public string TabID;

	// A tab name (i.e. Mail, Cache)
	public string TabName;
	
	// Tab order
	public int Order;

	// Tab data
	public object Data;

	// Settings Object
	public Settings settings;
	
	public void SetTabID(string tID) {
		TabID = tID;
	}
	
	public void SetTabName(string tName) {
		TabName = tName;
	}
	
	public void SetOrder(int order) {
		Order = order;
	}
	
	public virtual void InitTab()
	{
	}

	/// <summary>
	/// False by default, so a tab is only used if it overrides this.
	/// </summary>
	public virtual bool CanLoadTab()
	{
		return false;
	}
	
	/// <summary>
	/// Has the EventHandler signature so it can be wired straight to a control event.
	/// </summary>
	public virtual void Save(object sender, EventArgs e)
	{
	}
	
	/// <summary>
	/// Compares by Order only; null sorts before any tab.
	/// </summary>
	public int CompareTo(object obj)
	{
		if( obj == null ) return 1;
		AdminPanelTab temp = obj as AdminPanelTab;
		if ( this.Order < temp.Order )
			return -1;
		if( this.Order == temp.Order )
			return 0;
		else
			return 1;
	}
}
