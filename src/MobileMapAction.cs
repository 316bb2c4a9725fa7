using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.MapActions;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile;

namespace QuateRio.Mobile.Core
{
	#region MobileMapAction
	public class MobileMapAction : MapAction
	{
		private readonly MapToolBar mapToolBar;
		private readonly MapTip mapTip;
		private Point origPoint = new Point();
		private Point currPoint = new Point();
		private Coordinate firstPoint = new Coordinate();
		private Coordinate currentPoint = new Coordinate();
		private bool panInProgress;
		private bool selectInProgress;
		private bool selectZoomExtentInProgress;
		private Bitmap prevImage;
		private Bitmap prevDarkImage;

		public MobileMapAction()
		{
			mapToolBar = new MapToolBar();
			mapTip = new MapTip();
		}

		public MobileMapAction(System.ComponentModel.IContainer container)
			: this()
		{
			if (container == null)
				throw new System.ArgumentNullException("container");

			container.Add(this);
		}

		public void SetInitialZoom()
		{
			mapToolBar.SetInitialZoom();
		}

		// Display Location Mode (or search for my location if not shown)
		public void Initialize()
		{
			mapToolBar.StartGPS();
		}

		/// <summary>
		/// Shows asset in the center of the map with its attributes open.
		/// </summary>
		/// <param name="selectTable">Table name of asset.</param>
		/// <param name="selectOid">OID of asset.</param>
		public void ShowSelectedAssetInMap(string selectTable, int selectOid)
		{
			//Add feature to mapTip on Map and Zoom
			string tableName = selectTable.Replace("_cgCoordinates", "");
			tableName = tableName.Replace("_cgEvents", "");

			List<FeatureClass> features = new List<FeatureClass>();
			// Cleared up front so an earlier tip is gone even if the asset is not found.
			mapTip.Items = new List<FeatureClass>();
			foreach (MapGraphicLayer layer in Map.MapGraphicLayers)
			{
				FeatureClass fc;
				// The cast throws if a graphic layer is not a FeatureClass.
				fc = (FeatureClass)layer;
				if (fc.TableName == tableName)
				{
					Feature feature = fc.GetFeature(selectOid);

					if (feature == null)
					{
						MessageBox.Show("The selected asset does not have XY coordinates and cannot display." +
							"\n\nCollect the asset’s coordinates to view on the map.", "Quaterio");
						Map.Invalidate();
						return;
					}
					// Matches on the exact runtime type name, so a subclass of these feature
					// classes matches no case and is not shown.
					switch(fc.GetType().Name)
					{
						case "PointFeatureClass":
							// A new class holding only this feature, so the tip lists just this
							// asset.
							PointFeatureClass pfc = new PointFeatureClass(fc.LayerName,fc.TableName,fc.ClassName);
							pfc.AddFeature(feature);
							features.Add(pfc);
							break;
						case "LinearFeatureClass":
							if (((LinearFeature)feature).Points.Count > 0)
							{
								LinearFeatureClass lfc = new LinearFeatureClass(fc.LayerName, fc.TableName, fc.ClassName);
								lfc.AddFeature(feature);
								features.Add(lfc);
							}
							break;
						case "PolygonFeatureClass":
							if (((PolygonFeature)feature).Points.Count > 0)
							{
								PolygonFeatureClass pofc = new PolygonFeatureClass(fc.LayerName, fc.TableName, fc.ClassName);
								pofc.AddFeature(feature);
								features.Add(pofc);
							}
							break;
					}

					// Zoom to feature
					if (ZoomToFeature(feature))
					{
						// The tip is set only if the zoom succeeded; a line or polygon with no
						// points leaves it empty.
						mapTip.Items = features;
						mapTip.SetMapTipPlacement(
							new Point(0, Map.Height),
							Map.Location,
							Map.Height - mapToolBar.PanToolBitmap.Height);

						// Clear selection mode from map
						mapToolBar.AdjustMapMode(MapToolBar.MapMode.SelectAsset);
					}
					Map.Invalidate();
					// Only the first layer with a matching table is used.
					break;
					}
				}
			}
		
		protected override void OnActiveChanged(bool active)
		{
			if (Map == null)
				return;

			if (active)
			{
				mapToolBar.Setup(Map);
				Map.Paint += new EventHandler<MapPaintEventArgs>(Map_Paint);
			}
			else
			{
				// Removal works with a new delegate because delegates compare by target and
				// method.
				Map.Paint -= new EventHandler<MapPaintEventArgs>(Map_Paint);
			}

			Map.Invalidate();
		}

		private void Map_Paint(object sender, MapPaintEventArgs e)
		{
			if (selectInProgress || selectZoomExtentInProgress)
			{
				using (Pen pen = new Pen(Color.Black))
				using (SolidBrush brush = new SolidBrush(Color.Transparent))
				e.Display.DrawPolygon(
				pen,
				brush,
				GetSelectionEnvelope());
			}
			else if (panInProgress)
			{
				// The first paint of a pan caches the unmoved map and a darkened copy; later
				// paints reuse them. The cache must be emptied when a pan starts, or the previous
				// pan's image is shown.
				if (null == prevImage)
				{
					// Caches the map to an image for implementing pan
					Rectangle clientBounds = new Rectangle(0, 0, Map.ClientSize.Width, Map.ClientSize.Height);
					prevImage = e.Display.GetBitmap(clientBounds);
	
					// Create an image that is black for the map buffer to darken the map
					Bitmap blackImage = new Bitmap(Map.ClientSize.Width, Map.ClientSize.Height);
					Graphics g = Graphics.FromImage(blackImage);
					g.Clear(Color.Black);
					g.Dispose();
					MapImage mapImage = new MapImage(blackImage);
					// Blending the black image over the map and capturing the result gives the
					// darkened copy.
					e.Display.DrawMapImage(mapImage, 0, 0, 60);
					blackImage.Dispose();
					mapImage.Dispose();
					prevDarkImage = e.Display.GetBitmap(clientBounds);
				}
				else
				{
					// Draw the darkened version of the map first
					MapImage darkenedMapImage = new MapImage(prevDarkImage);
					e.Display.DrawMapImage(darkenedMapImage, 0, 0, 0);
					darkenedMapImage.Dispose();					
				}

				// Draw original map image without alpha
				MapImage origMapImage = new MapImage(prevImage);
				// The cached map follows the finger. Example: pressed at (100,50), now at
				// (130,40), drawn at (30,-10); the uncovered strip shows the darkened copy.
				e.Display.DrawMapImage(origMapImage, currPoint.X - origPoint.X, currPoint.Y - origPoint.Y, 0);
				origMapImage.Dispose();
			}
			// Drawn after the gesture feedback so the map tip and toolbar stay on top.
			mapTip.Draw(e.Display, Map.Location, Map.Height - mapToolBar.PanToolBitmap.Height);
			this.mapToolBar.Map_Paint(sender, e);
		}

		private void ResetCachedImages()
		{
			if (prevImage != null)
			{
				prevImage.Dispose();
				prevImage = null;
			}
			if (prevDarkImage != null)
			{
				prevDarkImage.Dispose();
				prevDarkImage = null;
			}
		}

		/// <summary>
		/// A double click cancels any pan, zoom box or selection in progress.
		/// </summary>
		protected override void OnMapDoubleClick(EventArgs e)
		{
			selectInProgress = false;
			panInProgress = false;
			selectZoomExtentInProgress = false;
		}

		/// <summary>
		/// Expands the selection envelope into a small box around the touched point,
		/// sized as a fraction of the current map extent width.
		/// </summary>
		protected CoordinateCollection GetSelectionBox()
		{
			// Pads the selection rectangle by a fraction of the current extent width so a tap
			// becomes a small box. Example: extent 1000 units wide, hi-res landscape gives deltaX
			// 15 and deltaY 14.115, a box about 30 by 28 units.
			CoordinateCollection collection = GetSelectionEnvelope();
			double deltaX;
			double deltaY;

			// Low-res screens use twice the fraction of hi-res ones (0.030 vs 0.015 landscape,
			// 0.038 vs 0.019 portrait).
			if (MobileApp.IsScreenHiRes())
			{
				// Height less than width is landscape.
				if (MobileApp.GetScreenHeight() < MobileApp.GetScreenWidth())
				{
					deltaX = Math.Abs(Map.GetExtent().Width * 0.015);
					deltaY = deltaX * 0.941;
				}
				else
				{
					deltaX = Math.Abs(Map.GetExtent().Width * 0.019);
					deltaY = deltaX * 0.960; //landspace to portrait
				}

			}
			else
			{
				if (MobileApp.GetScreenHeight() < MobileApp.GetScreenWidth())
				{
					deltaX = Math.Abs(Map.GetExtent().Width * 0.030);
					deltaY = deltaX * 0.941;
				}
				else
				{
					deltaX = Math.Abs(Map.GetExtent().Width * 0.038);
					deltaY = deltaX * 0.960; //landspace to portrait
				}
			}
			// Corner order comes from GetSelectionEnvelope (first, current X with first Y,
			// current, first X with current Y), so these signs push the four corners outward for a
			// tap.
			collection[0].X -= deltaX;
			collection[0].Y += deltaY;
			collection[1].X += deltaX;
			collection[1].Y += deltaY;
			collection[2].X += deltaX;
			collection[2].Y -= deltaY;
			collection[3].X -= deltaX;
			collection[3].Y -= deltaY;
			return collection;
		}

		protected override void OnMapMouseDown(MapMouseEventArgs e)
		{
			if (Map.IsValid == false) return;

			// Positions are recorded before the hot spot and toolbar checks so mouse up can always
			// tell a tap from a drag.
			origPoint = new Point(e.X, e.Y);
			currPoint = new Point(e.X, e.Y);
			firstPoint = e.MapCoordinate;
			currentPoint = e.MapCoordinate;

			// If a maptip hotspot is being touched, then don't consume the EventArgs here.
			if (mapTip.HitHotSpot(new Point(e.X, e.Y)))
				return;

			// Allow the toolbar object the opportunity to handle this event.
			if (mapToolBar.HandleMapMouseDown(e))
				return;

			if (mapToolBar.IsSelectAssetMode())
			{
				selectInProgress = true;
			}
			else if (mapToolBar.IsPanning())
			{
				panInProgress = true;
				ResetCachedImages();
			}
			else if (mapToolBar.IsZoomInMode() || mapToolBar.IsZoomOutMode())
			{
				selectZoomExtentInProgress = true;
			}
		}

		protected override void OnMapMouseMove(MapMouseEventArgs e)
		{
			if (Map.IsValid == false) return;

			if (mapTip.HitHotSpot(new Point(e.X, e.Y)))
				return;
			
			currPoint = new Point(e.X, e.Y);
			currentPoint = e.MapCoordinate;
			// Any tracked move, even one within the tap tolerance, clears the tip.
			mapTip.Items = null;//clear selection from map
			Map.Invalidate();
		}

		protected override void OnMapMouseUp(MapMouseEventArgs e)
		{
			double longitude = 0;
			double latitude = 0;

			if (Map.IsValid == false) return;

			// Allow the toolbar object the opportunity to handle this event.
			mapToolBar.OnMapMouseUp(e);

			// A tap is a press off the toolbar where the finger moved less than the tolerance on
			// both axes; anything else is treated as a drag.
			if (mapToolBar.IsPointOnToolbar(origPoint) == false && PointsAreEqual(origPoint, currPoint) == true)
			{
				// This is not a pan or a zoom or a select by envelope
				selectInProgress = false;
				selectZoomExtentInProgress = false;
				// A tap in pan mode only ends the pan; no selection is made.
				if (panInProgress)
				{
					panInProgress = false;
					return;
				}

				if (mapTip.ClickOnHotSpot(new Point(e.X, e.Y)))
					return;

				if (mapToolBar.IsZoomInMode() || mapToolBar.IsZoomOutMode())
				{
					ZoomInOut();
					return;
				}
		
				List<FeatureClass> collecion = GetSelectedAssets(GetSelectionBox());
				if (collecion == null || collecion.Count == 0)
				{
					mapTip.Items = null;
					Map.Invalidate();
					return;
				}
				// One feature in one class shows a tip at the tap; several open the group list.
				if (collecion.Count == 1 && collecion[0].Features.Count == 1)
				{
					mapTip.Items = collecion;
					mapTip.SetMapTipPlacement(
						new Point(e.X, e.Y),
						Map.Location,
						Map.Height - mapToolBar.PanToolBitmap.Height);
					Map.Invalidate();
					return;
				}
				Cursor.Current = Cursors.WaitCursor;
    
				MobileApp.GetServiceMgr().GetService<INavigationService>().ShowScreen("Mobile/GroupList\u003F", collecion);

				Cursor.Current = Cursors.Default;
			}
			else
			{
				// If this is a pan or a zoom or a select by envelope, clear the map tip if necessary.
                mapTip.Items = null;
				if (selectZoomExtentInProgress)
				{
					// Perform a zoom in/zoom out on the map, or select features within a user-defined envelope
					selectZoomExtentInProgress = false;
					// A drag that returns to the exact start coordinate is ignored.
					if (firstPoint.CompareTo(currentPoint) != 0)
					{
						ZoomToEnvelope(GetSelectionEnvelope());
					}
				}
				// Perform a pan on the map, as was selected by the user
				else if (panInProgress)
				{
					panInProgress = false;
					ResetCachedImages();

					// Same pixel offset as the paint feedback. Example: press (100,50), release
					// (130,40) pans by (30,-10).
					int panX = e.X - origPoint.X;
					int panY = e.Y - origPoint.Y;
					Map.Pan(panX, panY);
					
					// Check for following user location, and shut it off if not on map
					if (mapToolBar.GetLocatorLocation(ref longitude, ref latitude))
					{
						if (!Map.GetExtent().Contains(longitude, latitude) && mapToolBar.IsLocationMode())
						{
							mapToolBar.StopFollowMe();
						}
					}
				}
				else if (selectInProgress)
				{
					// Select all features within a user-defined envelope and bring up edit view
					selectInProgress = false;
					if (firstPoint.CompareTo(currentPoint) != 0)
					{
						EditSelectedAssets(GetSelectionEnvelope());
					}
				}
			}
		}

		private void ZoomInOut()
		{
			Cursor.Current = Cursors.WaitCursor;

			mapToolBar.StopFollowMe();

			Envelope oldMapExtent = Map.GetExtent();

			// Zoom out centres first and then resizes; zoom in resizes first and then centres.
			// Both end centred on the tapped point. 1.25 x 0.8 = 1, so one zoom out undoes one
			// zoom in.
			if (mapToolBar.IsZoomOutMode())
			{
				// Zoom Out
				oldMapExtent.CenterAt(currentPoint.X, currentPoint.Y);
				oldMapExtent.Resize(1.25);
			}
			else if (mapToolBar.IsZoomInMode())
			{
				// Zoom In
				oldMapExtent.Resize(.8);
				oldMapExtent.CenterAt(currentPoint.X, currentPoint.Y);
			}
			Map.SetExtent(oldMapExtent);

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Sets the extent of the map when the user has completed a zoom operation
		/// </summary>
		/// <param name="collection">The map envelope to which the map extent will be set</param>
		private void ZoomToEnvelope(CoordinateCollection collection)
		{
			Cursor.Current = Cursors.WaitCursor;

			mapToolBar.StopFollowMe();

			// Zoom in uses the dragged box as the new view; zoom out uses only its centre and
			// grows the current view by 1.25.
			Envelope zoomedEnvelope = new Envelope(collection.GetEnvelope());
			if (mapToolBar.IsZoomInMode())
			{
				Map.SetExtent(new Envelope(zoomedEnvelope));
			}
			else if (mapToolBar.IsZoomOutMode())
			{
				Envelope oldMapExtent = Map.GetExtent();
				oldMapExtent.CenterAt(zoomedEnvelope.XCenter, zoomedEnvelope.YCenter);
				oldMapExtent.Resize(1.25);
				Map.SetExtent(oldMapExtent);
			}

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Sets the extent of the map when an asset is selected to be shown in the map
		/// </summary>
		/// <param name="feature">Feature for which to center</param>
		private bool ZoomToFeature(Feature feature)
		{
			// Get map and feature extents.
			Envelope mapExtent = Map.GetFullExtent();
			// Bounds come from the full extent, not the current view.
			Envelope featureExtent = feature.GetBoundingEnvelope();

			// Check to see if this is a point feature.
			// If so the bounding envelope will be zero width and zero height so add a 
			// tiny delta to the scale for it to be successful.
			if (feature is PointFeature)
			{
				PointFeature pointFeature = (PointFeature)feature;
				// A point inside the full extent always gets a view half the size of the full
				// extent, whatever the current zoom. Example: full width 10000 gives 5000 centred
				// on the point.
				if (mapExtent.Contains(pointFeature.X, pointFeature.Y))
				{
					// Re-build the extent using the map extent twice.
					Envelope newExtent = new Envelope(new Coordinate(mapExtent.XMin, mapExtent.YMin), new Coordinate(mapExtent.XMax, mapExtent.YMax));
					// Shrink the extent by 50% - this gives the effect of zooming in.
					newExtent.Resize(0.5);
					// Center it at the feature.
					newExtent.CenterAt(featureExtent.XCenter, featureExtent.YCenter);
					// Set the map extent.
					Map.SetExtent(newExtent);
				}
				else
				{
					MessageBox.Show("The selected asset is not within the current map extent.", "Quaterio");
					return false;
				}
			}
			else if (featureExtent.Intersects(mapExtent))
			{
				// If the feature extent if 0, then this is probably a line
				// with a single point.  Make it as big as the current view,
				// centred on that point.
				if (featureExtent.XMin == featureExtent.XMax && featureExtent.YMin == featureExtent.YMax)
				{
					Envelope existingMapExtent = Map.GetExtent();
					existingMapExtent.CenterAt(featureExtent.XCenter, featureExtent.YCenter);
					featureExtent.XMin = existingMapExtent.XMin; featureExtent.XMax = existingMapExtent.XMax;
					featureExtent.YMin = existingMapExtent.YMin; featureExtent.YMax = existingMapExtent.YMax;
				}
				else
				{
					// Extend the feature extent out 50% so that the feature appears reasonably zoomed in by comparison.
					featureExtent.Resize(1.5);
				}

				// Make sure the map extent doesn't exceed the map bounds.
				if (featureExtent.XMin < mapExtent.XMin) featureExtent.XMin = mapExtent.XMin;
				if (featureExtent.XMax > mapExtent.XMax) featureExtent.XMax = mapExtent.XMax;
				if (featureExtent.YMin < mapExtent.YMin) featureExtent.YMin = mapExtent.YMin;
				if (featureExtent.YMax > mapExtent.YMax) featureExtent.YMax = mapExtent.YMax;
				featureExtent.CenterAt(featureExtent.XCenter, featureExtent.YCenter);
				Map.SetExtent(featureExtent);
			}
			else
			{
				MessageBox.Show("The selected asset is not within the current map extent.", "Quaterio");
				return false;
			}
			return true;
		}

		private void EditSelectedAssets(CoordinateCollection collection)
		{
			Cursor.Current = Cursors.WaitCursor;

			// Gets the MapFeatures within the given envelope and 
			// displays a list of features to edit if more than one feature exists.

			// Get the feature by the selection envelope
			// Shows features within the selected area
			List<FeatureClass> collecion = GetSelectedAssets(collection);
			// If exactly one feature then show edit window
			if (collecion.Count == 1 && collecion[0].Features.Count == 1)
			{
				//Select Asset 
				MobileApp.GetServiceMgr().GetService<INavigationService>().ShowScreen("Mobile/Child/Edit" + "?" + "childname=" + collecion[0].LayerName + "&" + "classname=" + collecion[0].ClassName + "&" + "oid=" + collecion[0].Features[0].AssetOid);
			}
			else if (collecion.Count > 0)
			{
				//Open Asset List for multiple selecting
				MobileApp.GetServiceMgr().GetService<INavigationService>().ShowScreen("Mobile/GroupList\u003F", collecion);
			}
			Cursor.Current = Cursors.Default;
		}

		private List<FeatureClass> GetSelectedAssets(CoordinateCollection collection)
		{
			Envelope mapExtent = collection.GetEnvelope();
			ClipToMapBounds(ref mapExtent);
			collection.GetEnvelope().XMin = mapExtent.XMin;
			collection.GetEnvelope().XMax = mapExtent.XMax;
			collection.GetEnvelope().YMin = mapExtent.YMin;
			collection.GetEnvelope().YMax = mapExtent.YMax;
			List<FeatureClass> features = new List<FeatureClass>();

			if (Map.MapGraphicLayers == null)
				return features;

			foreach (MapGraphicLayer mapGraphicLayer in Map.MapGraphicLayers)
			{
				FeatureClass fc = (FeatureClass)mapGraphicLayer;
				if (fc != null)
				{
					FeatureClass pfc = fc.GetFeatures(collection.GetEnvelope());
					if (pfc.Features != null && pfc.Features.Count >= 1)
					{
						features.Add(pfc);
					}
				}
			}
			return features;
		}

		/// <summary>
		/// Clip the passed in parameter to the full extent of the MapControl if it has
		/// fallen outside of it.
		/// </summary>
		/// <param name="extent">The bounding rectangle of the GPS position or current 
		/// cursor position on the screen that needs to be clipped to the bound of the full
		/// map extent.</param>
		private void ClipToMapBounds(ref Envelope extent)
		{
			// Clip to map bounds
			Envelope fullExtent = Map.GetFullExtent();
			if (extent.XMin < fullExtent.XMin)
			{
				extent.XMin = fullExtent.XMin;
				// A box wholly beyond one bound collapses onto it. Example: bounds X 0..100, box
				// 120..130 becomes 100..100.
				if (extent.XMax < fullExtent.XMin)
					extent.XMax = fullExtent.XMin;
			}
			if (extent.XMax > fullExtent.XMax)
			{
				extent.XMax = fullExtent.XMax;
				if (extent.XMin > fullExtent.XMax)
					extent.XMin = fullExtent.XMax;
			}
			if (extent.YMin < fullExtent.YMin)
			{
				extent.YMin = fullExtent.YMin;
				if (extent.YMax < fullExtent.YMin)
					extent.YMax = fullExtent.YMin;
			}
			if (extent.YMax > fullExtent.YMax)
			{
				extent.YMax = fullExtent.YMax;
				if (extent.YMin > fullExtent.YMax)
					extent.YMin = fullExtent.YMax;
			}
		}

		private CoordinateCollection GetSelectionEnvelope()
		{
			// Prepare the points to be drawn for any feedback geometry not onto the map and for an actual selection envelope
			CoordinateCollection corners = new CoordinateCollection();
			corners.Add(firstPoint);
			corners.Add(new Coordinate(currentPoint.X, firstPoint.Y));
			corners.Add(currentPoint);
			corners.Add(new Coordinate(firstPoint.X, currentPoint.Y));
			return corners;
		}
		
		/// <summary>
		/// Compares two points to determine their proximity to each other
		/// </summary>
		private static bool PointsAreEqual(Point firstPoint, Point secondPoint)
		{
			int deltaX = firstPoint.X - secondPoint.X;
			int deltaY = firstPoint.Y - secondPoint.Y;
			// Strictly less than 10 px (hi-res) or 5 px on each axis: a 9 px move on hi-res is a
			// tap, 10 px is not.
			if (Math.Abs(deltaX) < (MobileApp.IsScreenHiRes() == true ? 10 : 5) &&
				Math.Abs(deltaY) < (MobileApp.IsScreenHiRes() == true ? 10 : 5))
				return true;
			return false;
		}
	}
	#endregion

}
