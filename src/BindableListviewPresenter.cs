using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Data.SqlServerCe;

namespace QuateRio.Mobile.Core
{
  #region BindableListviewPresenter Class
  // The BindableListviewPresenter is used as a base class for Listview controls
  // that are used by the mobile application. It provides commonality for
  // such features as sorting, attachment notification and populating the
  // columns and rows of the control.
  //
  public class BindableListviewPresenter
  {
    // member variables --
    protected IBindableListviewControl ctrl;
    protected bool parentExists = false;
    protected string bindingNamespace = string.Empty, bindingClassName = string.Empty;
    protected int parentOid = -1;
    protected string parentId = string.Empty;
    protected int oidToSelect = 0;
    private int column = 0;
    private ListSortDirection columnSortDirection = ListSortDirection.Ascending;
    private Type infoListType;
    protected object infoListInstance, sortedInfoListInstance;
    protected Type infoType;
    protected List<string> columnBindings = new List<string>();
    protected List<string> sortBindings = new List<string>();
    private string filter = string.Empty;
    protected string recordsetClassname = string.Empty;

    public BindableListviewPresenter(IBindableListviewControl ctrl) 
    {
      this.ctrl = ctrl;
      ctrl.SelectedRowChanged += SelectedRowChanged;
      ctrl.ColumnClicked += OnColumnClicked;
    }

    // subscribe for notification of attachment -- 
    public event AttachmentUpdateHandler AttachmentChanged;
    private void SelectedRowChanged(int index)
    {
      if (AttachmentChanged != null)
        AttachmentChanged(ctrl.GetSelectedItem("Attachment"));
    }
    
    public ListSortDirection ColumnSortDirection
    {
      get { return columnSortDirection; }
    }
    /// <summary>
    /// Clicking the already sorted column flips its direction; clicking a different column makes it
    /// the sort column and resets to ascending. For example, clicking column 2 twice gives
    /// ascending, then descending.
    /// </summary>
    private void OnColumnClicked(int columnIndex)
    {
      // change sort direction -- 
      if (column == columnIndex)
        columnSortDirection = (ColumnSortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
      else
      {
        column = columnIndex;
        columnSortDirection = ListSortDirection.Ascending;
      }

      if (sortedInfoListInstance != null)
      {
        object[] args = new object[2];
        // Sort expressions from GetSortExpression win over the display bindings. Both lists are
        // indexed by the column position.
        if (sortBindings.Count > 0)
          args[0] = sortBindings[columnIndex];
        else
          args[0] = columnBindings[columnIndex];
        args[1] = columnSortDirection;
        Type[] argTypes = new Type[2];
        argTypes[0] = typeof(System.String);
        argTypes[1] = typeof(System.ComponentModel.ListSortDirection);

        // ApplySort's return value replaces the sorted list. If it comes back null, the list is
        // rebuilt below through SortFilterList.
        sortedInfoListInstance = MobileApp.GetServiceMgr().GetService<IReflectionService>().
          InvokeMethod(sortedInfoListInstance, "ApplySort", args, argTypes);
      }

      if (sortedInfoListInstance == null)
        SortFilterList();

      // redisplay with new sorting; try and restore selected item -- 
      ShowEntries();  
    }

    /// <summary>
    /// Looks up "&lt;class&gt;Info" first, then "&lt;class&gt;LookupInfo". If neither exists, it
    /// falls back to SimpleLookupInfo with one ValueText column.
    /// </summary>
    private void SetInfoType()
    {
      // get the classname corresponding to the base component binding object -- 
      Assembly assembly = Assembly.Load(bindingNamespace);
      string infoTypeName = bindingNamespace + "." + bindingClassName + "Info";
      
      infoType = assembly.GetType(infoTypeName);

      if (infoType == null)
      {
        infoTypeName = bindingNamespace + "." + bindingClassName + "LookupInfo";
        infoType = assembly.GetType(infoTypeName);
      }

      if (infoType != null && infoTypeName.Length > 4)
      {
        // Takes the type name without the namespace and swaps the trailing 4-character "Info" for
        // "Recordset". For example, "Ns.PumpLookupInfo" becomes "PumpLookupRecordset".
        recordsetClassname = infoTypeName.Substring(bindingNamespace.Length + 1);
        recordsetClassname = recordsetClassname.Substring(0, recordsetClassname.Length - 4) + "Recordset";
      }

      if (infoType == null)
      {
        string ns = "QuateRio.Mobile";
        Assembly assemblySelf = Assembly.Load(ns);
        string infoTypenameSelf = ns + ".Core.SimpleLookupInfo";
        infoType = assemblySelf.GetType(infoTypenameSelf);
        columnBindings.Add("ValueText");
        // The single lookup column spans the full list width, which is doubled on high resolution
        // screens: 436 against 218.
        if (MobileApp.IsScreenHiRes())
          ctrl.AddColumn(bindingClassName, 436);
        else
          ctrl.AddColumn(bindingClassName, 218);
      }
    }
    /// <summary>
    /// Fills columnBindings only when the info list type offers GetColumnHeaders. Otherwise
    /// columnBindings stays empty so that Attach falls back to FindColumns.
    /// </summary>
    protected void DisplayColumnHeaders()
    {
      if (infoType == null)
        return;

      // try and get default columns to use when displaying list -- 
      // the list info class has a static method called GetColumnHeaders that must
      // be implemented in order to get the default values. If the method does not
      // exist or there is some other problem, we revert to displaying all
      // properties and columns in the returned list
      //
      string infoListTypeName = infoType.Name + "List";
      try
      {
        // make sure the method exists -- 
        if (ReflectionUtilities.DoesStaticMethodExist(infoListTypeName, "GetColumnHeaders"))
        {
          // first get the headers -- 
          IReflectionService reflectionSvc = MobileApp.GetServiceMgr().GetService<IReflectionService>();
          ColumnHeader[] headers = (ColumnHeader[])reflectionSvc.InvokeStaticMethod(infoListTypeName, "GetColumnHeaders", null);
          
          // display all the columns -- 
          int columnIndex = 0;
          foreach (ColumnHeader header in headers)
          {
            // Header widths are given for low resolution and are doubled here.
            if (MobileApp.IsScreenHiRes())
              header.Width *= 2;
            ctrl.AddColumn(header);
            object[] args = new object[1] {columnIndex++};
            // Adds one sort expression per header, in header order, so sortBindings[i] belongs to
            // column i.
            sortBindings.Add((string)reflectionSvc.InvokeStaticMethod(infoListTypeName, "GetSortExpression", args));
          }
          
          // now get the databinding values associated with each column header and the 
          // default column to sort list by -- 
          columnBindings = (List<string>)reflectionSvc.InvokeStaticMethod(infoListTypeName, "GetColumnBindings", null);
          // The default sort column index must be valid for both columnBindings and sortBindings.
          column = (int)reflectionSvc.InvokeStaticMethod(infoListTypeName, "GetDefaultColumnToSort", null);
          ctrl.FixColumnSortIndicator(column);        // ensure up/down arrow drawn in right column
        }
      }
      catch (Exception)
      {
        // After any reflection failure, columnBindings and sortBindings are emptied so that Attach
        // builds the columns from the info properties instead, sorted by those bindings.
        ctrl.ClearAll();      // error -- reset back to default 
        columnBindings.Clear();
        sortBindings.Clear();
      }
    }

    /// <summary>
    /// Makes one column per public property of the info type, except Oid and DefaultUsageQuantity.
    /// </summary>
    private void FindColumns()
    {
      // use reflection to populate the columns of the listview from
      // the properties of the Info object.
      PropertyInfo[] propinfo = infoType.GetProperties();
      foreach (PropertyInfo prop in propinfo)
      {
        if (prop.Name.CompareTo("Oid") == 0)
          continue;

        // also skip usage interval column -- 
        if (prop.Name.CompareTo("DefaultUsageQuantity") == 0)
          continue;

        columnBindings.Add(prop.Name);
        ctrl.AddColumn(prop.Name);
      }

      // resize the columns to fit in the page -- 
      for (int i = 0; i < columnBindings.Count; i++)
      {
        // Splits the width evenly with integer division. For example, 3 columns on a high
        // resolution screen get 436 / 3 = 145 each.
        if (MobileApp.IsScreenHiRes())
          ctrl.SetColumnWidth(i, 436 / columnBindings.Count);
        else
          ctrl.SetColumnWidth(i, 218 / columnBindings.Count);
      }
    }

    /// <summary>
    /// A SimpleLookupInfo binding uses "&lt;class&gt;List". Other bindings use
    /// "&lt;class&gt;InfoList", or "&lt;class&gt;LookupInfoList" if the first is absent.
    /// </summary>
    protected void SetInfoListType()
    {
      Assembly assembly = Assembly.Load(bindingNamespace);
      string infoListTypeName = string.Empty;
      if (infoType.FullName.CompareTo("QuateRio.Mobile.Core.SimpleLookupInfo") == 0)
        infoListTypeName = bindingNamespace + "." + bindingClassName + "List";
      else
      {
        infoListTypeName = bindingNamespace + "." + bindingClassName + "InfoList";
        if (assembly.GetType(infoListTypeName) == null)
          infoListTypeName = bindingNamespace + "."+ bindingClassName + "LookupInfoList";
      }
      infoListType = assembly.GetType(infoListTypeName);
    }

    /// <summary>
    /// GetList takes a string parent id or an integer parent oid, chosen by its first parameter's
    /// type. Without a parent, a one-parameter GetList is passed an empty string.
    /// </summary>
    protected void RefreshList()
    {
      MethodInfo method = infoListType.GetMethod("GetList");
      if (method == null)
        throw new MobileException("Unable to access GetList for " + bindingClassName);
      ParameterInfo[] paras = method.GetParameters();
      if (parentExists)
      {
        object[] passArgs = new object[1];
        if (paras[0].ParameterType.FullName == "System.String")
          passArgs[0] = parentId;
        else
          passArgs[0] = parentOid;

        infoListInstance = method.Invoke(null, passArgs);
      }
      // if no parent exists, check for GIS layer as string
      // we only support one string
      else if (paras.GetLength(0) > 0)
      {
        object[] passArgs = new object[1];
        passArgs[0] = "";
        infoListInstance = method.Invoke(null, passArgs);
      }
      else
        infoListInstance = method.Invoke(null, null);

      SortFilterList();
    }

    private object GetSortedFilteredList(string sortProperty, ListSortDirection sortDirection, string 
      filterProperty, string filter)
    {
      // When the list type has no GetSortedFilteredList, the unsorted, unfiltered list is used as
      // it is.
      MethodInfo method = infoListType.GetMethod("GetSortedFilteredList");
      if (method != null)
      {
        object[] passArgs = new object[4];
        passArgs[0] = sortProperty;
        passArgs[1] = sortDirection;
        passArgs[2] = filterProperty;
        passArgs[3] = filter;
        return method.Invoke(infoListInstance, passArgs);
      }

      return infoListInstance;
    }
    /// <summary>
    /// Returns row 0 when the oid is not found or nothing is bound, so the first row gets selected.
    /// </summary>
    private int GetRowFromOid(int oid)
    {
      PropertyInfo prop = infoType.GetProperty("Oid");

      // make sure rowtoselect is in the driver's bounds
      if (ctrl.List == null)
        return 0;

      for (int i = 0; i < ctrl.List.Count; i++)
      {
        int value = (int)prop.GetValue(ctrl.List[i], null);
        if (value == oid)
          return i;
      }
      return 0;
    }
    /// <summary>
    /// Property names are matched with their first letter upper-cased. A missing property shows
    /// "Unknown", null shows empty, and true booleans show "X".
    /// </summary>
    private string GetValue(object rowInstance, string propName)
    {
      // capitalize 1st letter of the name to fetch -- 
      propName = propName.Substring(0, 1).ToUpper() + propName.Substring(1);

      // get the value of the property on the Info object -- 
      PropertyInfo prop = infoType.GetProperty(propName);
      if (prop == null)
        return "Unknown";
      object val = prop.GetValue(rowInstance, null);
      if (val == null)
        return "";
      if (prop.PropertyType.FullName.CompareTo("System.Boolean") == 0)
        return ((bool)val == true ? "X" : "");
      else
        return val.ToString();
    }
    protected void SortFilterList()
    {
      // With no columns there is no sort binding to use, so nothing is sorted.
      if (columnBindings.Count == 0)
        return;
      // default sorting on 1st column -- 
      try
      {
        // sort and filter bound list -- 
        string binding = sortBindings.Count > 0 ? sortBindings[column] : columnBindings[column];
        // The filter is always applied against the first column binding, whichever column is
        // sorted.
        sortedInfoListInstance = GetSortedFilteredList(binding, ColumnSortDirection, columnBindings[0], filter);
      }
      catch (Exception ex)
      {
        // Errors are shown to the user and not rethrown. The previous sorted list is kept.
        MobileApp.GetServiceMgr().GetService<IMessageService>().DisplayMessage("Problem populating child list. " + ex.ToString(), MessageType.Error);
      }
    }
    protected void ShowEntries()
    {
      if (columnBindings.Count == 0)
        return;

      // save the oid that is current selected (based on current selection) --
      int oidSelected = oidToSelect;

      // clear the list control
      ctrl.ClearRows();

      // put back the oid to select item --
      oidToSelect = oidSelected;

      try
      {
        // bind the Infolist to the listview so that it may be displayed
        IList list = (IList)sortedInfoListInstance;
        ctrl.ColumnBindings = columnBindings;
        ctrl.List = list;
        if (list != null && list.Count > 0)
        {
          int rowSelected = 0;
          if (oidToSelect != 0)
            rowSelected = GetRowFromOid(oidToSelect);
          // Without a remembered oid, the first row is selected.
          ctrl.SelectRow(rowSelected);
        }
      }
      catch (Exception ex)
      {
        MobileApp.GetServiceMgr().GetService<IMessageService>().DisplayMessage("Problem populating child list. " + ex.ToString(), MessageType.Error);
      }
    }

    // PUBLIC METHODS -- 
    public void ReleaseBusinessObjects()
    {
      sortedInfoListInstance = null;
      infoListInstance = null;
      ctrl.List = null;
    }
    public void Attach(string bindingClassName, string bindingNamespace)
    {
      this.bindingClassName = bindingClassName;
      this.bindingNamespace = bindingNamespace;

      // Must run first: the info type and the fallback lookup column it may add decide whether the
      // later column steps run.
      SetInfoType();        // uses bindingNamespace and bindingClassName

      // try and get column headers before finding column headers via reflection -- 
      if (columnBindings.Count == 0)
        DisplayColumnHeaders();   
      
      // use reflection to find column names -- 
      if (columnBindings.Count == 0)
        FindColumns();

      // Needs infoType already set, because the SimpleLookupInfo case picks a different list type
      // name.
      SetInfoListType();    // uses bindingNamespace and bindingClassName
      RefreshList();
    }

    public void ApplyFilter(string filter)
    {
      // The new filter is kept, so later column sorts reapply it.
      this.filter = filter;
      SortFilterList();
      ShowEntries();
    }

    public int GetNumRows()
    {
      return ctrl.GetRowCount();
    }
    public IBindableListviewControl GetCtrl()
    {
      return ctrl;
    }
  }
  #endregion

  /// <summary>
  /// Unit names match exactly and case-sensitively; the first unit with the name is returned.
  /// </summary>
  public class UnitType
  {
    public List<Unit> units = new List<Unit>();

    public bool Contains(string name)
    {
      foreach (Unit unit in units)
      {
        if (unit.Name.CompareTo(name) == 0)
          return true;
      }
      return false;
    }
    public Unit Find(string name)
    {
      foreach (Unit unit in units)
      {
        if (unit.Name.CompareTo(name) == 0)
          return unit;
      }
      return null;
    }
  }
  /// <summary>
  /// Each ConversionFactor multiplies a value into the base unit m/s. For example, 10 mph × 0.44704
  /// = 4.4704 m/s, and ft/m is 0.3048 / 60 = 0.00508.
  /// </summary>
  public class SpeedType : UnitType
  {
    public SpeedType() 
    {
      FillUnitList();
    }
    /// <summary>
    /// base speed unit is m/s
    /// </summary>
    private void FillUnitList()
    {
      Unit unit;
      unit = new Unit();
      unit.Name = "m/s";
      unit.IsBase = true;
      unit.ConversionFactor = 1.0;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "ft/m";
      unit.ConversionFactor = 0.00508;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "ft/s";
      unit.ConversionFactor = 0.3048;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "kph";
      unit.ConversionFactor = 0.2777777777777778;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "m/m";
      unit.ConversionFactor = 0.0166666666666667;
      units.Add(unit);

      unit = new Unit();
      unit.Name = "mph";
      unit.ConversionFactor = 0.44704;
      units.Add(unit);
    }
  }

  public class PercentUnits : UnitCategory
  {
    private PercentUnits()
    { }
    /// <summary>
    /// Each call builds a new list instance; the private constructor forces creation through here.
    /// </summary>
    public static PercentUnits GetList() 
    {
      PercentUnits list = new PercentUnits();
      list.list.Add("%");
      return list;
    }
  }
  public class MoneyRateUnits : UnitCategory
  {
    private MoneyRateUnits()
    { }
    public static MoneyRateUnits GetList()
    {
      MoneyRateUnits list = new MoneyRateUnits();
      list.list.Add("$/day");
      list.list.Add("$/hr");
      list.list.Add("$/mo");
      list.list.Add("$/wk");     
      list.list.Add("$/yr");
      return list;
    }
  }
  public class MassUnits : UnitCategory
  {
    private MassUnits()
    { }
    public static MassUnits GetList()
    {
      MassUnits list = new MassUnits();
      list.list.Add("gram");
      list.list.Add("kg");
      list.list.Add("lb");
      list.list.Add("ton");
      list.list.Add("tonne");
      list.list.Add("lton");
      list.list.Add("oz");
      return list;
    }
  }
}
