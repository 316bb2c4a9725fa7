using System;
using System.Collections;
using QuateRio.Mobile.Common.Business;

namespace QuateRio.Mobile.Core
{
	public delegate void ClearListHandler();
	public delegate void ScreenResizeHandler();


	public delegate void GridChanged();

  public delegate void AttachmentUpdateHandler(string attachment);
  public delegate void AutoScreenCompleted();
  public delegate void CheckBoxChanged(bool state);
  public delegate void ChildCancelled();
  public delegate void ChildSelected(int oid);
  public delegate void DrawItemEventHandler(object sender, DrawItemEventArgs e);
  public delegate void FilterCancelled();
  public delegate void FilterSelected(string filter);

	#region Button Click Handlers
  
  public delegate void ButtonClickedEventHandler();
	public delegate void ColumnClickedEventHandler(int columnIndex);
	public delegate void BtnClickedEventHandler(string btnName);
	public delegate void ComboSelectedIndexChangedEventHandler(int index);

	#endregion

  public delegate void EditGotFocusEventHandler();
  public delegate void EditLostFocusEventHandler();

  #region IModule

  /// <summary>
  /// Lifecycle contract: Load, then FinishLoad once every module has loaded, then Unload when the
  /// application exits.
  /// </summary>
  public interface IModule
	{
  // Uniquely identifies this module
    string ModuleName { get; set; }

    // ServiceMgr, NavigationService, and ImageService will be passed in
    void Load(ServiceMgr serviceMgr,
              NavigationService navigationService,
              ImageService imageService);

    // Called after Load.  Perform any work that requires other modules to be loaded.
    void FinishLoad();

    // Called on application exit.
    void Unload();
    
    // Clear any cached info
    void ClearLists();
    
    // Sync Service only wants a list of syncpackets.
    void GetSyncPackets(System.Collections.Generic.List<SyncPacket> syncPackets);
	}

#endregion
	
	#region IServiceMgr

	public interface IServiceMgr
	{
		// Adds a service that implements T
		void AddService<T>(object service);

		/// <summary>
		/// Services are looked up by type T, so at most one service is expected per registered
		/// type.
		/// </summary>
		T GetService<T>();
	}
	
#endregion
	
#region INavigationService

  public interface INavigationService
  {
    // Returns parameter passed to the current Presenter during Load.
    object GetParameter();
    
    // Initializes a Presenter for the specified screen.
    void ShowScreen(string uri, object parameter);
    void ShowScreen(string uri);
    
    void ShowHelp(string uri);
    void Back();
    void ResetScreenStack();
    void ShowSip();
    void UpdateUI(EventHandler handler);
    void UpdateUI(EventHandler handler, EventArgs args);
  }

#endregion

#region Presenter Interface

  public interface IPresenter
  {
    // Called when the Presenter is loaded and made active.
    void Load();

    // Called when the Presenter is unloaded.
    void Unload();

    // Called when the Presenter is active and told to Reload (by a other screens)
    void Reload();

    // Called when the Presenter is being made inactive
    void MakeInactive();
    
    // Called by Navigation Service to determine if it should allow a screen to be navigated to
    // Implement for a Main Menu to disable when records cannot be inserted
    bool CanNavigateForward(string uri);
    
    // Called by Navigation Service to determine if it should allow going back
    // Implement for a Main Menu to disable when records cannot be inserted
    bool CanNavigateBackward();
    
    // Called by Navigation Service to determine if it should allow syncing.
    bool CanSync();
    
    // The Screen name ("Assets", "Village", etc)
    string ScreenName
    {
      // Only used once (Add button title)
      get;
    }
  }

#endregion

#region ICoordinateTransformService

  public interface ICoordinateTransformService
  {
    void ResetSettings();
    bool IsLatLong();
    string UnitType { get; }
    
    /// <summary>
    /// Converts the coordinate in place. Callers must pass variables, and both values are
    /// overwritten.
    /// </summary>
    void Transform(ref double x, ref double y);
  }

#endregion

#region IProductsService

  public interface IProductsService
  {
    // Returns TRUE if a session was created to re-process pending transactions
    bool LoadProducts();
    
    // Unload all active products
    void UnloadProducts();
    
    bool IsProductLoaded(string pageName);
    
    void GetSyncPackets(System.Collections.Generic.List<SyncPacket> syncPackets);

    // These are Recordsets in the business assembly that are not generated from
    // the Autogen tool, but are logically child objects.  Only some Products use them.
    // Sync, which the Products don't use - doesn't need to know about them.
    void GetSpecialTablesInBusinessAssembly(System.Collections.Generic.List<Recordset> customLookups,
                                            System.Collections.Generic.List<Recordset> rsetLookups,
                                            System.Collections.Generic.List<Recordset> ratesRsets);


		System.Collections.Generic.List<Recordset> GetAllRecordsets();
    System.Collections.Generic.List<Recordset> GetAllEditableRecordsets();
    
    void GetSpatialRecordsets(
      System.Collections.Generic.List<Recordset> pointRsets, 
      System.Collections.Generic.List<Recordset> linearRsets, 
      System.Collections.Generic.List<Recordset> polyRsets);

    void ClearLists();

    // Methods for finding CSLA objects in the Products Namespace
    System.Type FindType(string className);
    System.Reflection.MethodInfo FindMethod(string className, string methodName);

    void SetExitHandler(EventHandler exitEvent);
    void Exit();
  }

#endregion

#region IEventChannel

  public interface IEventChannel
	{
		/// <summary>
		/// Services raise events under the eventName strings from MobileEventType. The
		/// serviceEventName argument names the event on the service instance.
		/// </summary>
		void Publish(string eventName, object serviceInstance, string serviceEventName);
		void Subscribe(string eventName, EventHandler listener);
    void Unsubscribe(string eventName, EventHandler listener);
	}

#endregion

#region IReflectionService

  public interface IReflectionService
  {
    object Get(string className, int oid);
    void Delete(string className, int oid);
    object NewChild(string className, int parentOid);
    object NewChild(string className, int parentOid, string parentId);
    object New(string className);
    bool Exists(string className, int oid);
    bool ClassExists(string className);
    object InvokeStaticMethod(string className, string methodName, object[] parameters);
    
    object CreateInstance(string className);
    void Save(object model);
    bool SetProperty(object model, string propName, object value);
    bool DoesPropertyExist(object model, string propName);
    object GetProperty(object model, string propName);
    string GetPropertyTypeFullName(object model, string propName);
    object InvokeMethod(object model, string methodName, object[] parameters);
    object InvokeMethod(object model, string methodName, object[] parameters, Type[] types);
    void AddListener(object model, string eventName, System.ComponentModel.PropertyChangedEventHandler handler);
  }

#endregion

#region IMessageService

  public interface IMessageService
  {
    void DisplayMessage(string message, MessageType type);
    bool DisplayYesNoQuestion(string message);
    void DisplayException(Exception error);
  }

#endregion

#region IMobileBusinessBase

  public interface IMobileBusinessBase
  {
    int GetOid();
    bool IsDirty { get; }
    string CheckRules();
  }

#endregion

#region IImageService

  public interface IImageService
  {
    // All Bitmaps are set to null in OnUnloadImages()
    
    System.Drawing.Bitmap LargeBtn { get; }
    System.Drawing.Bitmap LargeBtnDisabled { get; }
    System.Drawing.Bitmap Search { get; }
    System.Drawing.Bitmap SearchMatch { get; }
  
    System.Drawing.Bitmap SmallBtn { get; }
    System.Drawing.Bitmap SmallBtnDisabled { get; }
    
    System.Drawing.Bitmap FilterAdd { get; }
    System.Drawing.Bitmap FilterRemove { get; }
    System.Drawing.Bitmap AndOperand { get; }
    System.Drawing.Bitmap OrOperand { get; }
    
    System.Drawing.Bitmap TopBar { get; }
    System.Drawing.Bitmap TopBarLandscape { get; }
    System.Drawing.Bitmap GPS { get; }
    System.Drawing.Bitmap Go { get; }
    System.Drawing.Bitmap Satellite { get; }

    System.Drawing.Bitmap MediumBtn { get; }
    System.Drawing.Bitmap MediumBtnDisabled { get; }

    System.Drawing.Bitmap LocatorOffBtn { get; }
    System.Drawing.Bitmap LocatorOnBtn { get; }
    System.Drawing.Bitmap LocatorOnNoSignal { get; }
    System.Drawing.Bitmap SelectAssetBtn { get; }
    System.Drawing.Bitmap SelectAssetOnBtn { get; }
    System.Drawing.Bitmap PanToolBtn { get; }
    System.Drawing.Bitmap PanToolOnBtn { get; }
    System.Drawing.Bitmap ZoomInBtn { get; }
    System.Drawing.Bitmap ZoomInOnBtn { get; }
    System.Drawing.Bitmap ZoomOutBtn { get; }
    System.Drawing.Bitmap ZoomOutOnBtn { get; }
    System.Drawing.Bitmap FullExtentBtn { get; }
    System.Drawing.Bitmap FullExtentOnBtn { get; }
    System.Drawing.Bitmap BlackBasePortrait { get; }
    System.Drawing.Bitmap BlackBaseLandscape { get; }
    System.Drawing.Bitmap LocatorGuy { get; }
    System.Drawing.Bitmap MapTip { get; }
  }

#endregion

#region IDataService

  public interface IDataService
	{
    event EventHandler AfterInsert;
    event EventHandler AfterUpdate;
    event EventHandler AfterDelete;
    event EventHandler UnloadMapLayers;
    event EventHandler SyncComplete;

    void RaiseAfterInsert(string tableName, int oid);
    void RaiseAfterUpdate(string tableName, int oid);
    void RaiseAfterDelete(string tableName, int oid);
    void RaiseUnloadMapLayers();
    void RaiseSyncComplete();
  }
#endregion

#region IGPSService

  public interface IGPSService
  {
    // The State has changed - called when entering/exiting ST paused mode.
    event EventHandler StateChanged;
    
    bool CheckLicense(ref string errorMsg);
    bool UsingTrimbleSDK();
    void Start();
    bool IsTracking();
    void Stop();
    void StartRealtime();
    bool IsRealtime();
    void EndRealtime();
    
    void ShowGPSSettings();
    
    /// <summary>
    /// Every output is passed by ref. The bool result tells whether a position was obtained.
    /// </summary>
    bool GetPosition(ref double latitude,
                     ref double longitude,
                     ref string hDOP,
                     ref string pDOP,
                     ref string correctionType,
                     ref string accuracy,
                     ref string gpsDate,
                     ref string receiverType);
  }

#endregion

#region ILookupSearchView
  
  public interface ILookupSearchView
  {
    void FilterEditSetFocus();
    
    void ListSetFocus();
    
    string Filter {get; set;}
    string SelectedItem { get;}
    
    // Access to the Listview control
    IBindableListviewControl GetGrid();
    
    void SetOKBtnState(bool enable);
    void SetRecordCount(int count);
    
    event TextboxChangedEventHandler FilterEditChanged;
    event ButtonClickedEventHandler ShowAllBtnPressed;
    event ButtonClickedEventHandler OkBtnPressed;
    event ButtonClickedEventHandler CancelBtnPressed;
  }
  
#endregion

#region ILookupSearchWithAttachView

/// <summary>
/// This is the same contract as ILookupSearchView plus SetAttachmentImage. Keep the two in step.
/// </summary>
public interface ILookupSearchWithAttachView
  {
    void FilterEditSetFocus();
    
    void ListSetFocus();
    
    string Filter {get; set;}
    string SelectedItem { get;}
    
    // Access to the Listview control
    IBindableListviewControl GetGrid();
    
    void SetOKBtnState(bool enable);
    void SetRecordCount(int count);
    void SetAttachmentImage(string imagePath);
    
    event TextboxChangedEventHandler FilterEditChanged;
    event ButtonClickedEventHandler ShowAllBtnPressed;
    event ButtonClickedEventHandler OkBtnPressed;
    event ButtonClickedEventHandler CancelBtnPressed;
  }
  
#endregion

#region ISearchView

  public interface ISearchView
  {
    void SetMode(ViewMode mode);
    
    int SelectedIndex {get;}
    
    void SetInitialFocus();
    
    void SetCount(int count);

    BindableListviewControl GetListControl();
    
    // Wire these up in the Presenter for the View
    event ButtonClickedEventHandler CancelBtnPressed;
    event ComboSelectedIndexChangedEventHandler ComboSelectedIndexChanged;
    event ButtonClickedEventHandler ViewBtnPressed;
  }

#endregion

#region IHomeScrn

  /// <summary>
  /// Interface for the Main Menu.  Separates the (map) from the (list).
  /// </summary>
  public interface IHomeScrn
  {
    event ButtonClickedEventHandler AddBtnPressed;
    event ButtonClickedEventHandler
      FindBtnPressed,
      Search1Pressed,
      Search2Pressed,
      ClearBtnPressed;
      
    event SelectedIndexChangedHandler SelectedEntryChanged;
    
    // Update the list with items from the last ten records
    void UpdateRecentList(System.Collections.Generic.List<string> list);
    
    void SetHomeScreenType(HomeScreenType screenType);
    void LoadImages();
    void UnloadImages();
    
    // Set button position and size
    void SetAddButton(int x, int y, int width, int height);
    void SetFindButton(int x, int y, int width, int height);
    void SetFilter1Button(int x, int y, int width, int height);
    void SetFilter2Button(int x, int y, int width, int height);
    /// <summary>
    /// Unlike the other button setters, this one takes a second x position.
    /// </summary>
    void SetClearButton(int x, int y, int width, int height, int x2);
    void SetMRUListSize(int x, int y, int minWidth, int maxWidth, int minHeight, int maxHeight);
    
    string Filter1Text { get; set; }
    string Filter2Text { get; set; }
  }

#endregion

#region IMapView

  public interface IMapView
  {
    event ButtonClickedEventHandler CloseBtnPressed;
    event ButtonClickedEventHandler CancelBtnPressed;
    
    ESRI.ArcGIS.Mobile.Map GetMapControl();
    ESRI.ArcGIS.Mobile.MobileServices.MobileService GetMapService();
  }

#endregion

#region IFindAssetView

  public interface IFindView
  {
    event MagnifyAdd MagnifyAddPressed;
    event MagnifyRemove MagnifyRemovePressed;
    event GridChanged GridUpdated;
    
    event ButtonClickedEventHandler ClearBtnPressed;
    event ButtonClickedEventHandler AndOrBtnPressed;
    event ButtonClickedEventHandler ViewAllBtnPressed;
    event ButtonClickedEventHandler ViewBtnPressed;
    event ButtonClickedEventHandler CloseBtnPressed;
    
    // "10 of 10"
    string RecordCount { get; set; }
    
    void LoadImages();
    void UnloadImages();
    
    // filterRows could be a load from the database (if the user has already edited the find screen)
    // or it could be blank.
    //
    // "myNameSpace" is the namespace in the KeyMap.xml table that contains the "lookup" columns
    // Example:  <namespace name="Assets">...
    void AttachToModel(FindFieldInfoList fieldList, FindElementInfoList filterRows, string namespaceName);
    void UpdateView();
  }
#endregion

#region IFindScreenService

  public interface IFindScreenService
  {
    FindElementInfoList GetFindElementInfoList(string pagename);
    void SaveElementInfoList(FindElementInfoList infoList, string pagename);
    FindFieldInfoList GetFindFieldInfoList(Recordset recordset);
  }

#endregion

#region IGroupListView

  public interface IGroupListView
  {
    GroupListControl GetGroupListControl();
  }

#endregion

#region IBindableListviewControl

  public interface IBindableListviewControl
  {
    event ColumnClickedEventHandler ColumnClicked;
    event SelectedIndexChangedHandler SelectedRowChanged;
    System.Collections.IList List { get; set; }
    System.Collections.Generic.List<string> ColumnBindings { get; set; }

    void DisableSort();
    void AddColumn(string header);
    void AddColumn(string header, int width);
    void AddColumn(System.Windows.Forms.ColumnHeader columnHeader);
    string GetSelectedItem(string property);
    void ClearAll();
    void SetColumnWidth(int column, int width);
    void SelectRow(int row);
    int GetSelectedRow();
    int GetRowCount();
    void ClearRows();
    void EnsureVisible(int row);
    void SelectColumn(int column);
    void FixColumnSortIndicator(int column);
  }
#endregion

#region IChildListviewControl

  public interface IChildListviewControl : IBindableListviewControl
  {
    event ButtonClickedEventHandler AddBtnClicked;
    event ButtonClickedEventHandler EditBtnClicked;
    event ButtonClickedEventHandler DeleteBtnClicked;

    void SetBtns(ImageButton addButton, ImageButton editButton, ImageButton deleteButton);
    void SetAddBtnState(bool enabled);
    void SetEditBtnState(bool enabled);
    void SetDeleteBtnState(bool enabled);
  }
  
#endregion

#region IEditChildView

  public interface IEditChildView
  {
    event ButtonClickedEventHandler SaveBtnPressed;
    event ButtonClickedEventHandler CancelBtnPressed;
    event ButtonClickedEventHandler GPSDialogBtnPressed;
    event ButtonClickedEventHandler CaptureGPSBtnPressed;
    event BtnClickedEventHandler BtnClicked;
    event SelectedAttachmentChangedHandler SelectedAttachmentChanged;
    event ScreenResizeHandler ScreenResize;
    // Model, ParentId (If this is a Child Model - null if not), and if we are adding
    // Model can be:  MobileBusinessBase or BusinessListBase<,>
    void AttachModel(object model, string parentId, string recordset, bool adding, bool linked, IServiceMgr serviceMgr);
    
    void ResetBinding(string property);

    void StoreCarryOvers();
    void RefreshAllChildGrids();
    void StopAutoCompleteRegenerates();
    
    //These only apply if we're adding, this is the related record that
    // points to this Model
    // EX- Add Service Area /Com. Area, then Add Village
    void SetParentId(string parentId, string recordset);

    void SetCancelButtonText(string newValue);
    string SatelliteCount { get; set;}
    string SupportCountLabel { get; set; } //If this is a Model then it says "Asset Count" 
                                           //If this is a List than it says "Non Geospatial Asset Count"
    void SetInitialFocus();
    
    // Is used to set the Attribute tab's initial state. 
    // Further set the initial state of the Attachment tab
    // Calls UpdateView().    
    void SetTab(string tabName);
    void SetMutcdImage(string imagePath);
    void SetAttachmentImage(string imagePath);
    void SetInitialAttachmentImage();
    
    void DisableAttachmentName();
  }

#endregion

#region IAutoCompleteList

  /// <summary>
  /// Implementations change value only when they return true.
  /// </summary>
  public interface IAutoCompleteList
  {
    // True if we completed on value and changed it
    bool AutoComplete(ref string value);
  }

#endregion

#region IAutoCompleteManager

  // Manages the lookup lists, their contents are no longer static.
  //  This makes all the differences on whether this was last called
  //  by Products or Sync - since Products can filter how a lookup list is populated.
  public interface IAutoCompleteManager
  {
    /// <summary>
    /// The two MethodInfo arguments are invoked later to clear and rebuild the list, so the lists
    /// can be repopulated differently over time.
    /// </summary>
    void Add(string nameSpace, string lookupType, System.Reflection.MethodInfo clearListMethodInfo, System.Reflection.MethodInfo getListMethodInfo);
    
    IAutoCompleteList GetList(string nameSpace, string lookupType);
    
    void Reset();
  }

#endregion

#region IMobileHomeScrn

/// <summary>
/// Interface for the Main Menu.  Separates the (map) from the (list).
/// </summary>
public interface IMobileHomeScrn
{
  void LoadImages();
  void UnloadImages();
}

#endregion

#region IGPSView

public interface IGPSView
  {
    event ButtonClickedEventHandler SelectBtnPressed;
    event ButtonClickedEventHandler CloseBtnPressed;

    // Pass in empty string ("") to not update that particular field.
    void Update(string status,
			string fixQuality,
			string fixType,
			string satView,
			string satSolution,
			string hDOP,
			string pDOP,
			string lat,
			string lon,
      string x,
      string y,
      string accuracy);

    void ShowXYFields(bool show);

    void ShowEstimatedAccuracy(bool show);
    
    // Used to modify the display of the GPS Form depending on the current position fix type.
    void ChangeLabels(string fixQuality, string fixType);
  }

#endregion

#region IFileService

    public interface IFileService
    {
        bool Exists(string filePath);
        string[] GetFiles(string directory, string filter);
        void Delete(string filePath);
    }
    
#endregion
    
#region ICarryoverService

    public interface ICarryoverService
    {
        /// <summary>
        /// The bool result tells whether an entry was found. On true the entry comes back through
        /// value.
        /// </summary>
        bool LoadEntry(string binding, ref string value);
        void SaveEntry(string binding, bool toggle, string value);
        void ResetEntries();
    }
    
 #endregion

#region IModification

public interface IModification
  {
    System.Windows.Forms.UserControl GetView(IImageService imageService);
    /// <summary>
    /// The presenter is built for the view returned by GetView, so call GetView first.
    /// </summary>
    IPresenter GetPresenter(System.Windows.Forms.UserControl view, string uri, IServiceMgr serviceMgr);
  }
  #endregion
}
