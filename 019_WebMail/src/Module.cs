/*
 * Base user control for plug-in modules, holding ID, caption, target, folder name and display
 * order. GetModules scans the subfolders of the modules folder under a root path and loads each
 * one's main.ascx through the given control. Only modules whose CanLoadModule returns true are
 * initialized and kept. CompareTo orders modules by Order for ModuleCollection sorting.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using WebMail;

public class Module : UserControl
{
	protected string _id;
	protected string _caption;
	protected string _target;
	protected string _folderName;
	protected int _order;

	public string ModuleID
	{
		get { return _id; }
		set { _id = value; }
	}
	
	public string Caption
	{
		get { return _caption; }
		set { _caption = value; }
	}

	public string Target
	{
		get { return _target; }
		set { _target = value; }
	}

	public string FolderName 
	{
		get{ return _folderName; }
		set{ _folderName = value; }
	}

	public int Order
	{
		get{ return _order; }
		set{ _order = value; }
	}
	
	public virtual void InitModule()
	{

	}
	
	/// <summary>
	/// Returns false here, so GetModules skips any module class that does not override this.
	/// </summary>
	public virtual bool CanLoadModule()
	{
		return false;
	}
	
	public static ModuleCollection GetModules(string rootFolder, UserControl ctrl)
	{
		string modulesFolder = Path.Combine(rootFolder, "modules");
		ModuleCollection modules = new ModuleCollection();
		// GetDirectories throws if the modules folder does not exist.
		DirectoryInfo dir = new DirectoryInfo(modulesFolder);
		DirectoryInfo[] plugins = dir.GetDirectories();
		Module module;

		modules.Clear();
		foreach (DirectoryInfo plugin in plugins)
		{
			if (IsModuleExist(plugin.FullName))
			{
				// The load path is virtual and relative to ctrl, while the existence check used
				// the physical path under rootFolder, so both have to name the same folder for the
				// load to succeed.
				module = (Module)ctrl.LoadControl("../modules/"+ plugin.Name+ "/main.ascx");
				if (module.CanLoadModule())
				{
					module.InitModule();
					modules.Add(module);
				}
			}
		}

		return modules;

	}

	public static bool IsModuleExist(string pluginFolder)
	{
			string mainFile;
			mainFile = Path.Combine(pluginFolder, "main.ascx");
			try
			{
				if (File.Exists(mainFile))
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				Log.WriteException(ex);
				throw;
			}
		return false;
	}
	
	public int CompareTo(object obj)
	{
		// A null comparand sorts before this module.
		if( obj == null ) return 1;
		Module temp = obj as Module;
		if ( this.Order < temp.Order )
			return -1;
		if( this.Order == temp.Order )
			return 0;
		else
			return 1;

	}	
}
