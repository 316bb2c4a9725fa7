/*
 * Builds a grouped list of map features from the feature classes passed as the navigation
 * parameter. The classes are sorted, and each one becomes a section whose rows are loaded by
 * calling its InfoList's static GetList with an oid "in" where clause. Only the first section
 * starts expanded. The presenter subscribes to AfterUpdate, which Unload unsubscribes. On each
 * update it re-queries the selected row by oid and swaps in fresh column values before repainting.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Core
{
  internal class MapGroupListPresenter : PresenterBase
  {
    private IGroupListView view;
    private IServiceMgr serviceMgr;
    private IReflectionService reflector;
    private List<SectionItem> model = new List<SectionItem>();

    public MapGroupListPresenter(IGroupListView view, string uri, IServiceMgr serviceMgr)
      : base(uri)
    {
      this.view = view;
      this.serviceMgr = serviceMgr;

      // The navigation parameter must be a List<FeatureClass>, or this cast throws.
      List<FeatureClass> featureClasses = (List<FeatureClass>)serviceMgr.GetService<INavigationService>().GetParameter();
     
      reflector = MobileApp.GetServiceMgr().GetService<IReflectionService>();
      MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterUpdate, AfterUpdate);

      GroupListControl listControl = view.GetGroupListControl();
      listControl.AllowMultiExpand = false;

      // sort the featureclasses
      featureClasses.Sort(FeatureClass.Compare);
      
      ConvertSelectionToModel(featureClasses);

      // Every section after the first is collapsed and its rows hidden. With three feature
      // classes, only the first class shows its rows at start.
      bool first = true;
      foreach (SectionItem section in model)
      {
        if (first)
        {
          first = false;
          continue;
        }
        section.IsExpanded = false;
        foreach (MapRowItem row in section.Rows)
          row.Visible = false;
      }

      // attach model
      listControl.AttachModel(model);
    }

    #region Overrides
    public override void Reload()
    {
      view.GetGroupListControl().Focus();
    }
    public override void Unload()
    {
      // unsubscribe from the event
      MobileApp.GetServiceMgr().GetService<IEventChannel>().Unsubscribe(MobileEventType.AfterUpdate, AfterUpdate);
    }
    #endregion

    private void ConvertSelectionToModel(List<FeatureClass> listFCs)
    {
      // Oids are queried in batches of ten. A class with 23 features calls GetList three times,
      // with 10, 10 and 3 oids. The counter and list are reset after the leftover batch, so no
      // batch mixes classes. A class with no features still adds an empty section.
      const int MAXINLIST = 10;                   // do 10 at a time  
      int countInList = 0;
      List<string> oids = new List<string>();

      SectionItem sectionItem;
      foreach (FeatureClass fc in listFCs)
      {
        sectionItem = new SectionItem(fc.LayerName);

        foreach (Feature f in fc.Features)
        {
          oids.Add(f.AssetOid.ToString());
          countInList++;      // increment count being safe
          if (countInList == MAXINLIST)
          {
            AddRows(sectionItem, GetInfoList(oids, fc.TableName, fc.ClassName), fc);
            countInList = 0;
            oids.Clear();
          }
        }

        // check for remaining oids -- 
        if (countInList > 0)
        {
          AddRows(sectionItem, GetInfoList(oids, fc.TableName, fc.ClassName), fc);
          countInList = 0;
          oids.Clear();
        }

        model.Add(sectionItem);
      }      
    }
    
    /// <summary>
    /// For table T and oids 5 and 7, this builds "T.TOid in (5, 7)" and passes it to the static
    /// GetList of className + "InfoList". An empty oid list, table name or class name throws
    /// ArgumentNullException instead.
    /// </summary>
    private object GetInfoList(List<string> oids, string tableName, string className)
    {
      // make sure list exists -- 
      if (oids == null || oids.Count == 0)
        throw new ArgumentNullException("List of oids cannot be null or empty");

      if (string.IsNullOrEmpty(tableName))
        throw new ArgumentNullException("Table name cannot be null or empty");

      if (string.IsNullOrEmpty(className))
        throw new ArgumentNullException("Class name cannot be null or empty");

      // build where clause -- 
      string whereClause = tableName + "." + tableName + "Oid in (";
      bool first = true;
      foreach (string oid in oids)
      {
        if (!first)
          whereClause += ", ";
        whereClause += oid;
        first = false;
      }
      whereClause += ")";

      object[] args = new object[1] {whereClause};
      return reflector.InvokeStaticMethod(className + "InfoList", "GetList", args);
    }
    private void AddRows(SectionItem sectionItem, object infoList, FeatureClass featureClass)
    {
      if (sectionItem == null)
        return;

      if (infoList == null)
        return;

      object[] parms = new object[1];
      // The returned list must implement IList. Each index is passed to its GetInfo method to get
      // one info object per row.
      for (int i = 0; i < ((IList)infoList).Count; i++)
      {
        parms[0] = i;
        object infoObj = reflector.InvokeMethod(infoList, "GetInfo", parms);
        
        // get the info object via the reflector and build a rowItem from this --
        sectionItem.Rows.Add(GetRowItemFromInfo(infoObj, featureClass.ClassName, featureClass.TableName, featureClass.LayerName));
      }
    }

    private RowItem GetRowItemFromInfo(object Info, string className, string tableName, string pageName)
    {
      int oid = (int)reflector.GetProperty(Info, "Oid");
      // Column values follow the order of the static GetColumnBindings list. A null property value
      // becomes an empty string.
      List<string> props = (List<string>)reflector.InvokeStaticMethod(className + "InfoList", "GetColumnBindings", null);
      List<string> values = new List<string>();

      // get all values
      object val;
      foreach (string prop in props)
      {
        val = reflector.GetProperty(Info, prop);
        if (val == null)
          values.Add(string.Empty);
        else
          values.Add(val.ToString());
      }

      // The pageName parameter receives the feature class's LayerName from AddRows.
      return new MapRowItem(oid, className, tableName, pageName, values);
    }

    public void AfterUpdate(object sender, EventArgs args)
    {
      CRUDEventArgs e = (CRUDEventArgs)args;
      if (e == null)
        return;

      // Events without a table name are ignored. The table name is not compared with the selected
      // row's table, so any other update refreshes the selected row.
      if (string.IsNullOrEmpty(e.TableName))
        return;

      // get selected row -- 
      GroupListControl groupList = view.GetGroupListControl();
      GroupItem selItem = groupList.GetSelectedItem();
      if (selItem == null)
        return;

      // The model holds only MapRowItem rows, so the selected item is cast to that type.
      MapRowItem selRow = (MapRowItem)selItem;

      // reload the selected row from its table --
      List<string> oids = new List<string>();
      oids.Add(selRow.Oid.ToString());
      object infoList = GetInfoList(oids, selRow.TableName, selRow.ClassName);
      object[] parms = new object[1];
      // The query names a single oid, so index 0 is the selected row's info.
      parms[0] = 0;
      object infoObj = reflector.InvokeMethod(infoList, "GetInfo", parms);

      // get the info object via the reflector and build a rowItem from this --
      RowItem replace = GetRowItemFromInfo(infoObj, selRow.ClassName, selRow.TableName, selRow.PageName);
      if (replace == null)
        throw new MobileException("Unable to get updated item to display in the group list.");

      // Only the Columns are copied onto the existing row object, which keeps its place and
      // selection in the section.
      selRow.Columns = ((MapRowItem)replace).Columns;

      groupList.Invalidate();
      groupList.Refresh();
      return;
    }
  }
}
