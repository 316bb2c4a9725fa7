using System;
using System.Collections;
using System.Collections.Generic;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Core
{
  public class FindPresenter : PresenterBase, IPresenter
  {
    private IFindView view;
    private IServiceMgr serviceMgr;
    private IMessageService messageService;
    private IReflectionService reflector;
    private FindElementInfoList filterRows;
    private FindFieldInfoList fieldList;
    private string pagename = string.Empty;
    private string namespaceName = string.Empty;
    private string tableName = string.Empty; 
    private bool fileSaved = false;

    /// <summary>
    /// pagename drives every reflected name: "&lt;pagename&gt;Recordset",
    /// "&lt;pagename&gt;InfoList" and "Get&lt;pagename&gt;Count".
    /// </summary>
    public FindPresenter(IFindView view, string uri, IServiceMgr serviceMgr)
      : base(uri)
    {
      screen = "Find";
      this.view = view;
      this.serviceMgr = serviceMgr;
      this.reflector = serviceMgr.GetService<IReflectionService>();
      this.messageService = serviceMgr.GetService<IMessageService>();

      GetUriString("pagename", ref pagename);

      Recordset rset = (Recordset)reflector.CreateInstance(pagename + "Recordset");
      namespaceName = rset.GetType().Namespace;

      // get model
      filterRows = serviceMgr.GetService<IFindScreenService>().GetFindElementInfoList(pagename);

      // get field list
      fieldList = serviceMgr.GetService<IFindScreenService>().GetFindFieldInfoList(rset);

      // get tablename
      tableName = rset.GetRsetName();
      
      // subscribe to the events
      this.view.MagnifyAddPressed += new MagnifyAdd(MagnifyAddPressed);
      this.view.MagnifyRemovePressed += new MagnifyRemove(MagnifyRemovePressed);
      this.view.GridUpdated += new GridChanged(GridUpdated);
      this.view.AndOrBtnPressed += new ButtonClickedEventHandler(AndOrBtnPressed);
      this.view.ClearBtnPressed += new ButtonClickedEventHandler(ClearBtnPressed);
      this.view.ViewAllBtnPressed += new ButtonClickedEventHandler(ViewAllBtnPressed);
      this.view.CloseBtnPressed += new ButtonClickedEventHandler(CloseBtnPressed);
      this.view.ViewBtnPressed += new ButtonClickedEventHandler(ViewBtnPressed);
      
      // set tooltip of record count
      UpdateRecordCount();
    }
    /// <summary>
    /// The count uses the same where clause as the result list, so the displayed count matches what
    /// View opens.
    /// </summary>
    private void UpdateRecordCount()
    {
      // get the record count
      object[] parms = new object[1];
      parms[0] = filterRows.BuildWhereStatement(tableName, fieldList, filterRows.Operand);
      int count = (int)reflector.InvokeStaticMethod(pagename + "InfoList", "Get" + pagename + "Count", parms);
      view.RecordCount = count.ToString();
    }
    private void MagnifyRemovePressed(int index)
    {
      // don't allow last row to be removed --
      if (filterRows.Count <= 1)
      {
        messageService.DisplayMessage("Unable to delete last row", MessageType.Warning);
        return;
      }

      filterRows.RemoveRow(index);
      view.UpdateView();
      UpdateRecordCount();
    }
    private void MagnifyAddPressed()
    {
      filterRows.AddRow();
      view.UpdateView();
      UpdateRecordCount();
    }
    private void GridUpdated()
    {
      UpdateRecordCount();
    }
    private void ViewAllBtnPressed()
    {
      // save the filter if the file hasn't been saved to the filesystem and prepare for OnUnload function --      
      if (!fileSaved)
      {
        fileSaved = true;
        serviceMgr.GetService<IFindScreenService>().SaveElementInfoList(filterRows, pagename);
      }
      
      // use empty where clause for second time around --
      serviceMgr.GetService<INavigationService>().ShowScreen("Mobile/SearchList?&pagename=" + pagename + "&class=", "");
    }
    private void ViewBtnPressed()
    {
      // save the filter if the file hasn't been saved to the filesystem and prepare for OnUnload function --      
      if (!fileSaved)
      {
        fileSaved = true;
        serviceMgr.GetService<IFindScreenService>().SaveElementInfoList(filterRows, pagename);
      }

      // make sure there is at least one row
      if (view.RecordCount == "0")
        return;
     
      // if the row count is 1, go directly to the edit screen --
      if (view.RecordCount == "1")
      {
        object[] parms = new object[1];
        parms[0] = filterRows.BuildWhereStatement(tableName, fieldList, filterRows.Operand);
        IList infoList = (IList)reflector.InvokeStaticMethod(pagename + "InfoList", "GetList", parms);
        int oid = (int)reflector.GetProperty(infoList[0], "Oid");
        if (reflector.Exists(pagename, oid))
        {
          serviceMgr.GetService<INavigationService>().ShowScreen("Mobile/Child/Edit?childname=" + 
            pagename + "&classname=" + pagename + "&oid=" + oid.ToString());
        }
      }
      else
      {
        // get the filter expression
        string whereClause = filterRows.BuildWhereStatement(tableName, fieldList, filterRows.Operand);
        
        serviceMgr.GetService<INavigationService>().ShowScreen("Mobile/SearchList?&pagename=" +
        pagename + "&class=", whereClause);
      }
    }
    private void CloseBtnPressed()
    {
      serviceMgr.GetService<INavigationService>().Back();
    }
    private void ClearBtnPressed()
    {
      filterRows.ClearFilterValues();
      view.UpdateView();
      UpdateRecordCount();
    }
    private void AndOrBtnPressed()
    {
      // determine current operand and set it --      
      if (filterRows.Operand == Operand.AND)
        filterRows.Operand = Operand.OR;
      else
        filterRows.Operand = Operand.AND;

      view.UpdateView();
      UpdateRecordCount();
    }

    // IPresenter interface implementation --
    #region IPresenter Members
    public override void Load()
    {
      // open model to get and display find parameters
      view.AttachToModel(fieldList, filterRows, namespaceName);
    }
    public override void Reload()
    {
      // back on the screen, its rows may be edited again and are saved again --
      fileSaved = false;
      view.LoadImages();
      UpdateRecordCount();
    }
    public override void MakeInactive()
    {
      view.UnloadImages();
    }
    public override void Unload()
    {
      view.UnloadImages();    
      if (!fileSaved)
      {
        fileSaved = true;
        serviceMgr.GetService<IFindScreenService>().SaveElementInfoList(filterRows, pagename);
      }
    }

    #endregion
  }
}
