using System;
using System.Windows.Forms;
using System.Drawing;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using Microsoft.WindowsMobile.Status;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Owns the on-map toolbar: lays out and paints the button bitmaps over the map, tracks the
    /// current map mode and drives the GPS locator. Setup must be called before any paint or mouse
    /// handler, since they all dereference Map.
    /// </summary>
    public class MapToolBar
    {
        internal enum MapMode { SelectAsset, Pan, ZoomIn, ZoomOut };

        private Map Map = null;
        private INavigationService navService = null;
        private ICoordinateTransformService transformService = null;
        private Timer gpsInActiveTimer = null;
        private bool gpsActive = false;

        /// <summary>
        /// Exactly one of the four modes is active at a time; its button shows the "On" bitmap and
        /// every other mode button shows its plain bitmap.
        /// </summary>
        MapMode currentMapMode = MapMode.SelectAsset;

        // toolbar layout info
        Rectangle baseRect = new Rectangle();
        Bitmap baseBitmap = null;
        Bitmap basePortraitBitmap = null;
        Bitmap baseLandscapeBitmap = null;

        Rectangle selectAssetRect = new Rectangle();
        Bitmap selectAssetBitmap = null;

        public Bitmap SelectAssetBitmap
        {
            set { selectAssetBitmap = value; }
            get { return selectAssetBitmap; }
        }

        public bool IsSelectAssetMode()
        {
            return currentMapMode == MapMode.SelectAsset;
        }

        Rectangle panRect = new Rectangle();
        Bitmap panToolBitmap = null;

        public Bitmap PanToolBitmap
        {
            set { panToolBitmap = value; }
            get { return panToolBitmap; }
        }

        public bool IsPanning()
        {
            return currentMapMode == MapMode.Pan;
        }

        Rectangle zoomInRect = new Rectangle();
        Bitmap zoomInBitmap = null;

        public Bitmap ZoomInBitmap
        {
            set { zoomInBitmap = value; }
            get { return zoomInBitmap; }
        }

        public bool IsZoomInMode()
        {
            return ((currentMapMode == MapMode.ZoomIn));
        }


        Rectangle zoomOutRect = new Rectangle();
        Bitmap zoomOutBitmap = null;

        public Bitmap ZoomOutBitmap
        {
            set { zoomOutBitmap = value; }
            get { return zoomOutBitmap; }
        }

        public bool IsZoomOutMode()
        {
            return currentMapMode == MapMode.ZoomOut;
        }


        Rectangle fullExtentRect = new Rectangle();
        Bitmap fullExtentBitmap = null;

        public Bitmap FullExtentBitmap
        {
            set { fullExtentBitmap = value; }
            get { return fullExtentBitmap; }
        }

        Rectangle locationRect = new Rectangle();
        Bitmap locatorBitmap = null;

        public Bitmap LocatorBitmap
        {
            set { locatorBitmap = value; }
            get { return locatorBitmap; }
        }

        /// <summary>
        /// Locator toggle state. It is separate from MapMode, so following the GPS can stay on
        /// while any map mode is selected.
        /// </summary>
        bool locationMode = false;

        public bool IsLocationMode()
        {
            return locationMode;
        }

        /// <summary>
        /// validLocation is true only while the last GPS fix was usable and inside the full extent;
        /// validLocationX/Y then hold it in map coordinates, projected when the map is not
        /// lat/long.
        /// </summary>
        bool validLocation = false;
        double validLocationX = 0;
        double validLocationY = 0;

        Bitmap orangeGuy;

        /// <summary>
        /// The start state must match currentMapMode: select-asset shows its "On" bitmap and the
        /// locator starts off.
        /// </summary>
        public MapToolBar()
        {
            IImageService imageService = MobileApp.GetServiceMgr().GetService<IImageService>();

            basePortraitBitmap = imageService.BlackBasePortrait;
            baseLandscapeBitmap = imageService.BlackBaseLandscape;

            //set button images and foreground as black
            LocatorBitmap = imageService.LocatorOffBtn;

            SelectAssetBitmap = imageService.SelectAssetOnBtn;

            panToolBitmap = imageService.PanToolBtn;

            zoomInBitmap = imageService.ZoomInBtn;

            zoomOutBitmap = imageService.ZoomOutBtn;

            fullExtentBitmap = imageService.FullExtentBtn;

            orangeGuy = imageService.LocatorGuy;
        }

        /// <summary>
        /// Must run after Setup, because the inactivity timer's handler touches Map. Calling it
        /// twice subscribes a second GPS handler and creates a second timer.
        /// </summary>
        public void StartGPS()
        {
            // before we register for GPS events, get some services and setup some objects
            navService = MobileApp.GetServiceMgr().GetService<INavigationService>();
            transformService = MobileApp.GetServiceMgr().GetService<ICoordinateTransformService>();

            // start GPS
            MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.GPS, new EventHandler(HandleGPSThreadEvent));

            //set timer to keep track of inactivity of GPS thread update events.
            gpsInActiveTimer = new Timer();
            // A gap of one interval between GPS events is enough to show the no-signal icon, so at
            // 10000 ms the icon can appear 10 to 20 seconds after the last event.
            gpsInActiveTimer.Interval = 10000; //check every 10 seconds
            gpsInActiveTimer.Tick +=new EventHandler(HandleCheckGPSInactive);
            gpsInActiveTimer.Enabled = true;
        }

        /// <summary>
        /// Works as a watchdog. Each tick checks whether any GPS event set gpsActive since the
        /// previous tick and then clears the flag, so one missed interval switches the icon to
        /// no-signal.
        /// </summary>
        private void HandleCheckGPSInactive(object sender, EventArgs e)
        {
            if ((locationMode) && (!gpsActive))
            {
                LocatorBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().LocatorOnNoSignal;
                Map.Invalidate();
            }
            gpsActive = false; //default to thread inactive
        }

        // invoked whenever a GPS thread event is created
        private void HandleGPSThreadEvent(object sender, System.EventArgs args)
        {
            if (locationMode)
            {
                navService.UpdateUI(new EventHandler(UpdateLiveLocation), args);
            }
        }

        /// <summary>
        /// Copies out the last accepted position. The return value says whether the copied
        /// coordinates can be used.
        /// </summary>
        public bool GetLocatorLocation(ref double validLocationx, ref double validLocationy)
        {
            validLocationx = validLocationX;
            validLocationy = validLocationY;
            return validLocation;
        }

        // upon receiving a GPS event, redraw the live GPS UI
        private void UpdateLiveLocation(object sender, System.EventArgs e)
        {
            //If previous page, the map should not be updated although locator was on
            if (!Map.Visible)
            {
                return;
            }

            // Set only when the map is visible, so hidden-map periods still count as inactivity
            // for the watchdog.
            gpsActive = true; //since thread is still active, we set it to true

            // The GPS event args arrive as the sender, not as the EventArgs parameter.
            GPSEventArgs gpsArgs = (GPSEventArgs)sender;

            // if there's no signal or maybe just a bad one, turn off the live location display
            if (gpsArgs.FixType.CompareTo("Unknown") == 0 || gpsArgs.FixType.Length == 0)
            {
                TurnOffLocatorSignal();
                return;
            }

            validLocation = true;
            validLocationX = gpsArgs.Longitude;
            validLocationY = gpsArgs.Latitude;

            // The fix comes in as longitude/latitude and has to be in the map's coordinate system
            // before the extent tests and ToClient can use it.
            if (!transformService.IsLatLong())
            {
                // re-project the coordinates from lat/long to map coordinate system.
                transformService.Transform(ref validLocationX, ref validLocationY);
            }

            // if the location is outside of the full extent of the map, don't display it
            if (!Map.GetFullExtent().Contains(validLocationX, validLocationY))
            {
                TurnOffLocatorSignal();
                return;
            }

            //tick green guy
            LocatorBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().LocatorOnBtn;

            // if the guy isn't outside the shrunken extender, don't center it
            Envelope shrunkenExtent = Map.GetExtent();
            double extentWidth = shrunkenExtent.Width;
            double extentHeight = shrunkenExtent.Height;
            shrunkenExtent = shrunkenExtent.Resize(-.14 * extentWidth, -.14 * extentHeight);
            if (shrunkenExtent.Contains(validLocationX, validLocationY))
            {
                Map.Invalidate();
                return;
            }

            // center the map on the new live location
            Coordinate coordinate = new Coordinate(validLocationX, validLocationY);
            // CenterAt triggers its own repaint, so no Invalidate is needed on this path.
            Map.CenterAt(coordinate);
        }

        /// <summary>
        /// Keeps the locator switched on but hides the marker and shows the no-signal icon until a
        /// valid fix arrives.
        /// </summary>
        public void TurnOffLocatorSignal()
        {
            validLocation = false;

            LocatorBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().LocatorOnNoSignal;
            Map.Invalidate();
        }

        public void Setup(Map Map)
        {
            this.Map = Map;

        }

        /// <summary>
        /// The height is fixed at 50 pixels. The caller must dispose the returned bitmap.
        /// </summary>
        public static Bitmap MakeNewBitmap(int width, Color color)
        {
            Bitmap b = new Bitmap(width, 50);
            Graphics g = Graphics.FromImage(b);
            g.Clear(color);
            g.Dispose();
            return b;
        }

        /// <summary>
        /// The size is taken from the full extent but centred on the current view. A factor of 0.5
        /// on a 2000 x 1000 full extent gives a 1000 x 500 window around the current centre.
        /// </summary>
        public void InitialZoom(double factor)
        {
            Envelope fullExtent = Map.GetFullExtent();
            Envelope mapExtent = Map.GetExtent();

            // apply the zoom factor to the full extent's dimensions -- this allows the zoom to appear regardless of aspect ratio
            Envelope newExtent = new Envelope(mapExtent.GetCenter(), fullExtent.Width * factor, fullExtent.Height * factor);
            Map.SetExtent(newExtent);
        }

        public void SetInitialZoom()
        {
            InitialZoom(.50);
        }

        //This method is used to draw the map image based on the bitmap passed.
        //The transparentColor is used to make the image fit properly and some part of image becomes transparent.
        public static void DrawNonRectangularMapImage(Display display, Bitmap bitmap, Color transparentColor, int x, int y, short transparency)
        {

            Rectangle overlayArea = new Rectangle(x, y, bitmap.Width, bitmap.Height);
            Rectangle bitmapArea = new Rectangle(0, 0, bitmap.Width, bitmap.Height);

            // Composites the image onto a copy of the screen pixels under it. The colour-key
            // pixels are skipped, so the map shows through them, and non-rectangular buttons blend
            // in.
            Bitmap screenBitmap = display.GetBitmap(overlayArea);
            System.Drawing.Imaging.ImageAttributes screenImageAttributes = new System.Drawing.Imaging.ImageAttributes();
            Graphics screenImageGraphics = Graphics.FromImage(screenBitmap);
            screenImageAttributes.SetColorKey(transparentColor, transparentColor);
            screenImageGraphics.DrawImage(bitmap, bitmapArea, 0, 0, bitmap.Width, bitmap.Height, System.Drawing.GraphicsUnit.Pixel, screenImageAttributes);
            screenImageGraphics.Dispose();
            screenImageAttributes.Dispose();
            MapImage mapImage = new MapImage(screenBitmap);
            display.DrawMapImage(mapImage, x, y, transparency);

            //Disposed off mapImage as already being used and Disposed off screenBitmap passed as parameter;
            screenBitmap.Dispose();
            mapImage.Dispose();
        }

        public static void DrawMapImage(MapPaintEventArgs e, int hotSpotWidth, Color color, int x, int y, short transparency)
        {
            Bitmap b = MakeNewBitmap(hotSpotWidth, color);
            MapImage mapImage = new MapImage(b);
            e.Display.DrawMapImage(mapImage, x, y, transparency);

            //Disposed off mapImage as already being used and Disposed off Bitmap b because it is created here only
            b.Dispose();
            mapImage.Dispose();
        }

        public void StopFollowMe()
        {
            // simulate this button being unchecked
            locationMode = false;
            gpsInActiveTimer.Enabled = false;
            validLocation = false;
            LocatorBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().LocatorOffBtn;
        }

        /* Paint handler for the map: draws the live location marker and the toolbar buttons
         * */
        public void Map_Paint(object sender, MapPaintEventArgs e)
        {
            // The marker is drawn before the toolbar so the buttons stay on top when they overlap
            // it.
            Memory.ShowMemory();
            //We need to show that dude
            if (locationMode && validLocation)
            {
                //Screen point will be used to map the extent to draw the bitmap on map
                Point point = Map.ToClient(new Coordinate(validLocationX, validLocationY));
                // The marker is centred horizontally on the point and its bottom sits 6 pixels
                // below it, so the figure's feet land on the position. White pixels are treated as
                // transparent.
                DrawNonRectangularMapImage(
                    e.Display,
                    orangeGuy,
                    Color.FromArgb(255, 255, 255),
                    point.X - (orangeGuy.Width / 2),
                    point.Y - (orangeGuy.Height) + 6,
                    0);
            }

            //The bitmap to be draw as toobar -- on the map starts
            BuildToolBar();

            DrawNonRectangularMapImage(
                e.Display,
                baseBitmap,
                Color.FromArgb(117, 118, 121),
                baseRect.X,
                baseRect.Y,
                0);

            DrawNonRectangularMapImage(
                e.Display,
                locatorBitmap,
                Color.FromArgb(117, 118, 121),
                locationRect.X,
                locationRect.Y,
                0);

            DrawNonRectangularMapImage(
                e.Display,
                SelectAssetBitmap,
                Color.FromArgb(117, 118, 121),
                selectAssetRect.X,
                selectAssetRect.Y,
                0);

            DrawNonRectangularMapImage(
                e.Display,
                panToolBitmap,
                Color.FromArgb(117, 118, 121),
                panRect.X,
                panRect.Y,
                0);

            DrawNonRectangularMapImage(
                e.Display,
                zoomInBitmap,
                Color.FromArgb(117, 118, 121),
                zoomInRect.X,
                zoomInRect.Y,
                0);

            DrawNonRectangularMapImage(
                e.Display,
                zoomOutBitmap,
                Color.FromArgb(117, 118, 121),
                zoomOutRect.X,
                zoomOutRect.Y,
                0);

            DrawNonRectangularMapImage(
                e.Display,
                fullExtentBitmap,
                Color.FromArgb(117, 118, 121),
                fullExtentRect.X,
                fullExtentRect.Y,
                0);
            //The bitmap to be draw as toobar -- on the map ends

            Memory.ShowMemory();
        }

        private void BuildToolBar()
        {
            // Every button is bottom-aligned using the pan button's height, so all buttons are
            // assumed to be the same height.
            int buttonTop = Map.ClientSize.Height - panToolBitmap.Height;

            // find out where to put the toolbar buttons, and set up the corresponding rectangles; paint from the right margin backwards
            int rightMargin = Map.ClientSize.Width / 2;
            int xPos = rightMargin - panToolBitmap.Width;
            int zoomxPos = rightMargin;

            panRect = new Rectangle(xPos, buttonTop, panToolBitmap.Width, panToolBitmap.Height);
            xPos -= selectAssetBitmap.Width;

            selectAssetRect = new Rectangle(xPos, buttonTop, selectAssetBitmap.Width, selectAssetBitmap.Height);
            xPos -= locatorBitmap.Width;

            locationRect = new Rectangle(xPos, buttonTop, locatorBitmap.Width, locatorBitmap.Height);
            zoomOutRect = new Rectangle(zoomxPos, buttonTop, zoomOutBitmap.Width, zoomOutBitmap.Height);
            zoomxPos += zoomOutRect.Width;

            zoomInRect = new Rectangle(zoomxPos, buttonTop, zoomInBitmap.Width, zoomInBitmap.Height);
            zoomxPos += zoomInRect.Width;

            fullExtentRect = new Rectangle(zoomxPos, buttonTop, fullExtentBitmap.Width, fullExtentBitmap.Height);

            // There is a bug in PocketPC 2003, where the menu bar created after setting the InputPanelEnabled (New Smartdevice project)
            // to false, will not paint on the map. To work around this issue, we need to hide the menubar behind the MapToolBar.

            if (MobileApp.GetScreenHeight() > MobileApp.GetScreenWidth())
            {
                baseBitmap = basePortraitBitmap;
            }
            else
            {
                baseBitmap = baseLandscapeBitmap;
            }

            // The base strip is anchored at the bottom-left of the map client area and sized to
            // its own bitmap, not to the map width.
            baseRect = new Rectangle(0, Map.ClientSize.Height - baseBitmap.Height, baseBitmap.Width, baseBitmap.Height);

        }

        public bool HandleMapMouseDown(MapMouseEventArgs e)
        {
            Point point;

            point = new Point(e.X, e.Y);
            // Returns false for taps off the buttons so the caller can pass them to the current
            // map tool.
            if (!IsPointOnToolbar(point))
                return false;

            if (locationRect.Contains(point))
            {
                // Toggling clears any old fix, so the marker stays hidden until the next valid GPS
                // event. The watchdog runs only while the locator is on.
                locationMode = !locationMode;
                if (locationMode)
                {
                    LocatorBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().LocatorOnBtn;
                }
                else
                {
                    LocatorBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().LocatorOffBtn;
                }

                gpsInActiveTimer.Enabled = locationMode;
                validLocation = false;
            }
            else if (fullExtentRect.Contains(point))
            {
                // Only arms full extent here. The extent change happens in OnMapMouseUp, which
                // checks for this bitmap.
                fullExtentBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().FullExtentOnBtn;
            }
            else
                if (selectAssetRect.Contains(point))
            {
                AdjustMapMode(MapMode.SelectAsset);
            }
            else
                if (panRect.Contains(point))
            {
                AdjustMapMode(MapMode.Pan);
            }
            else
                if (zoomInRect.Contains(point))
            {
                AdjustMapMode(MapMode.ZoomIn);
            }
            else
                if (zoomOutRect.Contains(point))
            {
                AdjustMapMode(MapMode.ZoomOut);
            }

            Map.Invalidate();

            return true;
        }

        internal void AdjustMapMode(MapMode newMapMode)
        {
            // Re-selecting the active mode does nothing, so its "On" bitmap is not reset.
            if (currentMapMode == newMapMode)
                return;

            // set the old button to normal and set the selected button to selected
            switch (currentMapMode)
            {
                case MapMode.SelectAsset:
                    SelectAssetBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().SelectAssetBtn;
                    break;
                case MapMode.Pan:
                    panToolBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().PanToolBtn;
                    break;
                case MapMode.ZoomIn:
                    zoomInBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().ZoomInBtn;
                    break;
                case MapMode.ZoomOut:
                    zoomOutBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().ZoomOutBtn;
                    break;
            }

            currentMapMode = newMapMode;

            switch (newMapMode)
            {
                case MapMode.SelectAsset:
                    selectAssetBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().SelectAssetOnBtn;
                    break;
                case MapMode.Pan:
                    panToolBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().PanToolOnBtn;
                    break;
                case MapMode.ZoomIn:
                    zoomInBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().ZoomInOnBtn;
                    break;
                case MapMode.ZoomOut:
                    zoomOutBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().ZoomOutOnBtn;
                    break;
            }
        }

        // mouse up in the locator means we need to go to full extent
        public void OnMapMouseUp(MapMouseEventArgs e)
        {
            // Reference comparison against the service's bitmap. This only fires if the service
            // returns the same instance that the mouse-down handler stored.
            if (fullExtentBitmap.Equals(MobileApp.GetServiceMgr().GetService<IImageService>().FullExtentOnBtn))
            {
                fullExtentBitmap = MobileApp.GetServiceMgr().GetService<IImageService>().FullExtentBtn;

                Envelope extent = Map.GetFullExtent();
                extent.CenterAt(extent.GetCenter());
                Map.SetExtent(extent);
            }
        }

        /// <summary>
        /// Excludes the base strip, so taps on the background between buttons go to the map.
        /// </summary>
        public bool IsPointOnToolbar(Point point)
        {
            // make sure the point clicked is on the toolbar
            return (zoomInRect.Contains(point) || zoomOutRect.Contains(point) || selectAssetRect.Contains(point)
                    || fullExtentRect.Contains(point) || locationRect.Contains(point) || panRect.Contains(point));
        }
    }
}
