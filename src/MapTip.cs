/*
 * Draws a map tip overlay for the first feature class in Items. The overlay highlights that class,
 * places the tip image at the top or bottom of the map, and writes the layer name with up to three
 * attribute values over it. The attribute values are fetched through the reflection service from a
 * type named ClassName + "InfoList", which is asked for GetList, then GetInfo(0), then
 * GetColumnBindings. SetMapTipPlacement chooses top or bottom from where the map was clicked, and
 * each Draw recomputes the position from that choice. A tap on the hot spot opens the edit screen
 * for the feature. Subscriptions to sync and CRUD events clear the tip or refresh the shown
 * feature.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ESRI.ArcGIS.Mobile;

namespace QuateRio.Mobile.Core
{
    public class MapTip
    {
        private List<FeatureClass> items = null;
        public List<FeatureClass> Items
        {
            get { return items; }
            // Assigning a new list, including null, resets currentItem to 0.
            set
            {
                items = value;
                currentItem = 0;
            }
        }

        /// <summary>
        /// Starts at (10,10) and is recomputed on every Draw and SetMapTipPlacement. HitHotSpot
        /// measures the hot spot from this value.
        /// </summary>
        private Point location = new Point(10, 10);
        public Point Location
        {
            get { return location; }
        }

        /// <summary>
        /// Passed to DrawNonRectangularMapImage as the transparency of the tip image.
        /// </summary>
        private short transparency = 15;
        public short Transparency
        {
            get { return transparency; }
            set { transparency = value; }
        }

        private int currentItem;
        private bool selectInProgress;
        /// <summary>
        /// Set by SetMapTipPlacement and read by UpdateMapTipLocation, so the top or bottom choice
        /// survives later redraws.
        /// </summary>
        private bool displayOnTop = true;

        public MapTip()
        {
            // Each construction adds four subscriptions to the event channel: sync completion and
            // after insert, update and delete.
            MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe( MobileEventType.SyncComplete, new EventHandler( SyncComplete ) );
            MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterInsert, new EventHandler(UpdateMapTipAsset));
            MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterUpdate, new EventHandler(UpdateMapTipAsset));
            MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterDelete, new EventHandler(UpdateMapTipAsset));

        }

        public void Draw( Display display, Point mapLocation, int mapViewHeight )
        {
            if ( display == null )
            {
                return;
            }
            // With no items nothing is drawn, not even the highlight.
            if ( (items == null) || (items.Count < 1) )
            {
                return;
            }

            // Draw the current one selected.
            // Support for multiple features selected not yet supported.
            Items[0].DrawSelected( display );

            // Make sure the map tip put in the correct location
            UpdateMapTipLocation( mapLocation, mapViewHeight );

            // Order matters here: the highlight goes first, then the tip image, then the text, so
            // the text stays visible on top of the image.
            MapToolBar.DrawNonRectangularMapImage( display, GetMapTipImage(),
                        System.Drawing.Color.FromArgb(255, 255, 255),
                        location.X, location.Y, Transparency);
            DisplayCurrentAssetInformation(display);
        }

        static private Bitmap GetMapTipImage()
        {
            return MobileApp.GetServiceMgr().GetService<IImageService>().MapTip;
        }

        private void UpdateMapTipLocation( Point mapLocation, int mapViewHeight )
        {
            // Centres the image horizontally: on a 480 px screen with a 440 px image, X = (480 -
            // 440) / 2 = 20. The margin from the top is 20 px on hi-res screens and 10 px
            // otherwise.
            location.X = ( MobileApp.GetScreenWidth() - GetMapTipImage().Width ) / 2;
            location.Y = (MobileApp.IsScreenHiRes() ? 20 : 10);

            if ( !displayOnTop )
            {
                // At the bottom, the image ends one margin above the map's bottom edge: with map Y
                // 30, height 500, margin 20 and image height 80, Y = 530 - 20 - 80 = 430.
                location.Y = ( (mapLocation.Y + mapViewHeight) - ( MobileApp.IsScreenHiRes() ? 20 : 10) ) - GetMapTipImage().Height;
            }
        }

        private void DisplayCurrentAssetInformation( Display display )
        {
            string[] stringList = GetColumnInfoFromSelected();
            // Nothing is written unless exactly one feature is selected and its info record was
            // found.
            if ( stringList == null )
            {
                return;
            }

            // Both text lines are clipped to 360 px on hi-res screens and 180 px otherwise, and
            // the line spacing scales the same way.
            int maxPixelLength_1 = MobileApp.IsScreenHiRes() ? 360 : 180;
            int maxPixelLength_2 = MobileApp.IsScreenHiRes() ? 360 : 180;

            // Draw text overlay
            int textX = Location.X + (MobileApp.IsScreenHiRes() ? 20 : 10);
            int textY = Location.Y + (MobileApp.IsScreenHiRes() ? 2 : 1);
            int lineHeight = MobileApp.IsScreenHiRes() ? 32 : 16;
            // The fonts are created on each call and disposed at the end of the method.
            Font font1 = new Font( "Trebuchet MS", 10, FontStyle.Bold );
            Font font2 = new Font( "Trebuchet MS", 7, FontStyle.Regular );

            string tempString1 = string.Empty;
            string tempString2 = string.Empty;
            string tempString3 = string.Empty;
            // Whatever values exist are copied, so a shorter array leaves the remaining strings
            // empty.
            if ( stringList.Length >= 3 )
            {
                tempString3 = stringList[2];
            }
            if ( stringList.Length >= 2 )
            {
                tempString2 = stringList[1];
            }
            if ( stringList.Length >= 1 )
            {
                tempString1 = stringList[0];
            }

            // Line one is the first value, a space, then the layer name, upper-cased and clipped.
            // For example "12" and "Signs" give "12 SIGNS".
            string workString1 = string.IsNullOrEmpty( tempString1 ) ? string.Empty : tempString1 + " ";
            workString1 += GetSelectedAssetName();
            workString1 = StringUtils.ClipText( workString1.ToUpper(), maxPixelLength_1, display.Graphics, font1 );

            string workString2 = string.IsNullOrEmpty( tempString2 ) ? string.Empty : tempString2;
            // The separator appears only when both values are present: {"A","B","C"} gives "B |
            // C", and {"A","","C"} gives "C".
            workString2 += (string.IsNullOrEmpty( tempString2 ) || string.IsNullOrEmpty( tempString3 ))
                                ? string.Empty : " | ";
            workString2 += string.IsNullOrEmpty( tempString3 ) ? string.Empty : tempString3;
            if ( ! string.IsNullOrEmpty( workString2 ) )
            {
                workString2 = StringUtils.ClipText( workString2.ToUpper(), maxPixelLength_2, display.Graphics, font2 );
            }

            using ( SolidBrush brush = new SolidBrush( Color.White ) )
            {
                display.Graphics.DrawString(workString1, font1, brush, textX, textY);
                display.Graphics.DrawString(workString2, font2, brush, textX, textY + lineHeight );
            }
            font1.Dispose();
            font2.Dispose();
        }

        private string[] GetColumnInfoFromSelected()
        {
            if ( ( Items == null ) || ( Items.Count < 1 ) )
            {
                return null;
            }

            if ( (Items[0].Features == null) || (Items[0].Features.Count != 1) )
            {
                return null;
            }

            // Builds a where clause from the table name and the single feature's oid. For example,
            // table "Sign" and oid 42 give "Sign.Sign0id in (42)" with the literal Oid suffix,
            // that is "Sign.SignOid in (42)".
            string wParam = Items[0].TableName + "." + Items[0].TableName + "Oid in (";
            wParam = wParam + Items[0].Features[0].AssetOid;
            wParam = wParam + ")";
            object[] parameters = { wParam };

            object objectList = MobileApp.GetServiceMgr().GetService<IReflectionService>().InvokeStaticMethod( Items[0].ClassName + "InfoList", "GetList", parameters);
            if ( objectList == null )
            {
                return null;
            }

            // The same array is reused: slot 0 now holds row index 0 for the GetInfo call instead
            // of the where clause.
            parameters[0] = 0;
            object objInfo = MobileApp.GetServiceMgr().GetService<IReflectionService>().InvokeMethod(objectList, "GetInfo", parameters);
            if (objInfo == null)
            {
                return null;
            }

            // Always three slots. A slot stays null when its property value is null or when fewer
            // than three columns are bound.
            string[] stringList = new string[3];

            List<string> columnList = (List<string>)MobileApp.GetServiceMgr().GetService<IReflectionService>().InvokeStaticMethod(Items[0].ClassName + "InfoList", "GetColumnBindings", null);

            int list_i = 0;
            foreach ( string columnName in columnList )
            {
                // Only the first three bound columns are read; later ones are ignored.
                if ( list_i > 2 )
                {
                    break;
                }

                object item = MobileApp.GetServiceMgr().GetService<IReflectionService>().GetProperty( objInfo, columnName );
                if (item != null)
                {
                    stringList[list_i] = item.ToString();
                }

                list_i++;
            }

            return stringList;
        }

        private string GetSelectedAssetName()
        {
            if ((Items == null) || (Items.Count < 1) )
            {
                // Callers get null when no feature class is selected.
                return null;
            }

            return Items[0].LayerName;
        }

        // Set maptip placement based on the click of the map so that it does not prevent
        // further selection of feature if at all possible.
        public void SetMapTipPlacement( Point clickPoint, Point mapLocation, int mapViewHeight)
        {
            // The placement starts at the top-left margin. The X set here is replaced by the
            // centred X on the next Draw.
            location.X = ( MobileApp.IsScreenHiRes() ? 20 : 10);
            location.Y = ( MobileApp.IsScreenHiRes() ? 20 : 10);
            
            // A click in the upper half of the map sends the tip to the bottom, and a click
            // elsewhere sends it to the top, so the tip stays away from the click. For example,
            // with map Y 0 and height 400, a click at Y 150 is below the midpoint of 200 and
            // places the tip at the bottom.
            if ( ( clickPoint.Y ) < ( mapLocation.Y + ( mapViewHeight / 2 ) ) )
            {
                location.Y = ( (mapLocation.Y + mapViewHeight) - ( (MobileApp.IsScreenHiRes() ? 20 : 10 ) ) ) - GetMapTipImage().Height;
                displayOnTop = false;
            }
            else
            {
                displayOnTop = true;
            }
        }

        public bool HitHotSpot( Point clickPoint )
        {
            if ( Items == null )
            {
                return false;
            }

            // The hot spot is a square measured from the tip's location: 40 px at offset (392,10)
            // on hi-res screens, and 19 px at offset (197,6) otherwise.
            int hotSpotX = Location.X + (MobileApp.IsScreenHiRes() ? 392 : 197);
            int hotSpotY = Location.Y + (MobileApp.IsScreenHiRes() ? 10 : 6);
            int hotSpotWidthHeight = MobileApp.IsScreenHiRes() ? 40 : 19;
            Rectangle hotSpotRect = new Rectangle( hotSpotX, hotSpotY, hotSpotWidthHeight, hotSpotWidthHeight );

            if ( hotSpotRect.Contains( clickPoint ) )
            {
                return true;
            }

            return false;
        }

        public bool ClickOnHotSpot( Point clickPoint )
        {
            if ( HitHotSpot( clickPoint ) == false )
            {
                return false;
            }

            Cursor.Current = Cursors.WaitCursor;

            // The edit screen opens only for a single class with a single feature. The method
            // still returns true on any hit, so the tap counts as handled.
            if ( ( Items.Count == 1 ) && ( Items[0].Features.Count == 1 ) )
            {
                INavigationService navigationService = MobileApp.GetServiceMgr().GetService<INavigationService>();
                // Builds a URI such as "Mobile/Child/Edit?childname=Signs&classname=Sign&oid=42".
                navigationService.ShowScreen( "Mobile/Child/Edit?childname=" + Items[0].LayerName  + "&classname=" + Items[0].ClassName + "&oid=" + Items[0].Features[0].AssetOid );
            }

            Cursor.Current = Cursors.Default;

            return true;
        }

        public void SyncComplete( object sender, EventArgs args )
        {
            // Going through the property also resets currentItem, and Draw then draws nothing
            // until new items are set.
            Items = null;
        }

        public void UpdateMapTipAsset(object sender, EventArgs args)
        {
            CRUDEventArgs crudeventargs = (CRUDEventArgs)args;
            if (crudeventargs == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(crudeventargs.TableName))
            {
                return;
            }
            if ((Items == null) || (Items.Count < 1))
            {
                return;
            }

            string tableName = crudeventargs.TableName;
            // Removing these suffixes maps changes in a feature's coordinate and event tables to
            // the feature's own table. For example, "Sign_cgEvents" becomes "Sign", and the
            // comparison that follows ignores case.
            tableName = tableName.Replace("_cgCoordinates", "");
            tableName = tableName.Replace("_cgEvents", "");

            if (string.Compare(tableName, Items[0].TableName, true) != 0)
            {
                return;
            }
            
            // The feature is removed and then re-read from the spatial engine. After a delete, or
            // if the engine no longer has it, it stays removed; after an insert or update the
            // current version is added.
            Items[0].DeleteFeature(crudeventargs.Oid);

            Feature feature = Workspace.GetFeatureFromSpatialEngine(Items[0], crudeventargs.Oid, tableName);
            if (feature != null)
            {
                Items[0].AddFeature(feature);
            }
        }
    }
}
