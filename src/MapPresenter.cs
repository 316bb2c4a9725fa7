/*
 * Drives the map screen. The constructor reads a pending asset (table name and object id) from the
 * uri, hooks the close and cancel buttons to navigate back, and subscribes to app events before
 * calling the workspace's LoadMap. On AfterMapLoad the presenter attaches a basemap if none is
 * attached yet, then rebuilds the graphic layers from the workspace's feature classes. Insert,
 * update and delete events only set a flag, and the next Load refreshes the map and shows any
 * pending asset. UnloadMapLayers detaches the basemap and clears both attach flags, so the next
 * AfterMapLoad attaches it again.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.MapActions;
using ESRI.ArcGIS.Mobile.SdcData;

namespace QuateRio.Mobile.Core
{
	public class MapPresenter : PresenterBase, IPresenter
	{
		IMapView view;
		IServiceMgr serviceMgr;
		IWorkspace workspace;
		SdcMapLayer sdclayer;
		/// <summary>
		/// Together with mapcacheAttachedToMap, this records which kind of basemap is attached;
		/// while either flag is set, AfterMapLoad skips AttachBasemap.
		/// </summary>
		bool sdclayerAttachedToMap = false;
		bool mapcacheAttachedToMap = false;
		bool updateMap = false;
		/// <summary>
		/// A pending selection exists only while selectOid is non-zero and selectRset is non-empty;
		/// Load consumes it and resets both.
		/// </summary>
		private int selectOid = 0;
		private string selectRset = string.Empty;

		public MapPresenter(IMapView view, string uri, IServiceMgr serviceMgr)
			:base(uri)
		{
			// The view
			this.view = view;

			this.serviceMgr = serviceMgr;

			// Assets to display on map
			GetUriString("RsetName", ref selectRset);
			GetUriInteger("Oid", ref selectOid);

			screen = "Map";
			workspace = new Workspace();

			view.CloseBtnPressed += new ButtonClickedEventHandler(CloseBtnPressed);
			view.CancelBtnPressed += new ButtonClickedEventHandler(CancelBtnPressed);

			// These subscriptions come before workspace.LoadMap() below, so an AfterMapLoad event
			// raised during that call already reaches this presenter.
			MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterMapLoad, AfterMapLoad);
			MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.UnloadMapLayers, UnloadMapLayers);
			MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterInsert, UpdateMap);
			MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterUpdate, UpdateMap);
			MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterDelete, UpdateMap);

			workspace.LoadMap();
		}

		/// <summary>
		/// Only stores the new pending asset; nothing is drawn until the next Load.
		/// </summary>
		public void SelectAsset(string uri)
		{
			SetUri(uri);
			GetUriString("RsetName", ref selectRset);
			GetUriInteger("Oid", ref selectOid);
		}

		#region Public Parameters

		public override void Load()
		{
			// Set by UpdateMap after an insert, update or delete, so the redraw is deferred until
			// the screen loads.
			if(updateMap)
			{
				view.GetMapControl().Refresh();
				view.GetMapControl().Invalidate();
			}

			if(!string.IsNullOrEmpty(selectRset) && selectOid != 0)
			{
				// Expects the map control's current action to be a MobileMapAction; the direct
				// cast fails for any other action.
				MobileMapAction mma = (MobileMapAction)view.GetMapControl().CurrentMapAction;
				mma.ShowSelectedAssetInMap(selectRset, selectOid);
			}
			updateMap = false;			
			selectRset = string.Empty;
			selectOid = 0;
		}

		public override void Reload()
		{
			view.GetMapControl().Refresh();
			view.GetMapControl().Invalidate();
		}
		#endregion

		/// <summary>
		/// Shared by the AfterInsert, AfterUpdate and AfterDelete subscriptions.
		/// </summary>
		private void UpdateMap(object sender, EventArgs args)
		{
			updateMap = true;
		}

		private void CloseBtnPressed()
		{
			this.serviceMgr.GetService<INavigationService>().Back();
		}

		private void CancelBtnPressed()
		{
			this.serviceMgr.GetService<INavigationService>().Back();
		}

		private void UnloadMapLayers(object sender, EventArgs args)
		{
			view.GetMapControl().MapGraphicLayers.Clear();

			if (sdclayer != null)
			{
				view.GetMapControl().MapLayers.Remove(sdclayer);
				sdclayer = null;
			}

			// A map cache is detached by closing the map service and clearing its storage path,
			// not by removing a layer.
			if (mapcacheAttachedToMap)
			{
				view.GetMapService().Close();
				view.GetMapService().CacheStoragePath = "";
			}

			sdclayerAttachedToMap = false;
			mapcacheAttachedToMap = false;
		}

		private void AttachBasemap()
		{
			//Call web service to get row in CC_MobileUpdates with the Map Path
			QuateRio.Mobile.MobileWebService.BaseMapInfo mapInfo = SyncService.ReadBasemapInfo();

			string basemapPath = string.Empty;
			// With no file name from the web service, the basemap folder is searched. A .navmap is
			// used only if exactly one exists; otherwise a single mapschema.bin cache file is
			// used.
			if (string.IsNullOrEmpty(mapInfo.baseMapFilename))
			{
				if (!System.IO.Directory.Exists(DirectoryService.BaseMapDir))
				{
					return;
				}

				//check to see if we have one or more .navmaps in the CC_BaseMap folder
				string[] navmapFileNames = System.IO.Directory.GetFiles(DirectoryService.BaseMapDir, "*.navmap");
				if (navmapFileNames.Length == 1)
				{
					basemapPath = navmapFileNames[0];
				}

				if (string.IsNullOrEmpty(basemapPath))
				{
					//check to see if we have the path to the mapcache which is in the BaseMaps folder
					string[] mapcachePath = System.IO.Directory.GetFiles(DirectoryService.BaseMapDir, "mapschema.bin");

					if (mapcachePath.Length == 1)
					{
						basemapPath = mapcachePath[0];
					}
				}
			}
			else
			{
				// Only the file name is kept. For example, a stored "X\city.navmap" becomes
				// BaseMapDir + "city.navmap".
				basemapPath = DirectoryService.BaseMapDir + System.IO.Path.GetFileName(mapInfo.baseMapFilename);
			}

			//File may not exist in mobile CC_BaseMaps folder because customer may not be using a basemap
			if (System.IO.File.Exists(basemapPath))
			{
				try
				{
					//Add the basemap file
					if (basemapPath.ToLower().EndsWith("mapschema.bin"))
					{
						// A cache is opened through its folder, not through the mapschema.bin path
						// that was found.
						string path = DirectoryService.BaseMapDir;
						if (System.IO.Directory.Exists(path))
						{
							view.GetMapService().CacheStoragePath = path;
							view.GetMapService().Open();
							mapcacheAttachedToMap = true;
						}
					}
					else
					{
						sdclayer = new SdcMapLayer(basemapPath);
						view.GetMapControl().MapLayers.Add(sdclayer);
						sdclayerAttachedToMap = true;
					}
					// Runs after either kind of basemap is attached.
					MapAction mapAction = view.GetMapControl().CurrentMapAction;
					if (mapAction is MobileMapAction)
					{
						((MobileMapAction)mapAction).SetInitialZoom();
					}
				}
				catch(Exception)
				{
					// A layer already added is taken off again and its flag cleared on failure, so
					// the next AfterMapLoad tries again.
					if (sdclayer != null)
						view.GetMapControl().MapLayers.Remove(sdclayer);
					sdclayerAttachedToMap = false;
					sdclayer = null;
					this.serviceMgr.GetService<IMessageService>().DisplayMessage("Invalid Mobile Basemap", MessageType.Error);
				}
			}
		}

		private void AfterMapLoad(object sender, EventArgs args)
		{
			//If no sdclayeratttached then attach the basemap in the CC_BaseMap folder if there is one.
			if (!sdclayerAttachedToMap && !mapcacheAttachedToMap)
			{
				AttachBasemap();
			}

			// Clearing first keeps repeated AfterMapLoad events from adding the same feature
			// classes twice.
			view.GetMapControl().MapGraphicLayers.Clear();

			List<FeatureClass> featureClasses = workspace.GetFeatureClasses();

			foreach (FeatureClass featureClass in featureClasses)
			{
				view.GetMapControl().MapGraphicLayers.Add(featureClass);
			}
		}
	}
}
