/*
 * Maps navigation URIs to handlers that build each screen's view and presenter and hand the pair
 * to the navigation service. The constructor registers every fixed route at once, and AddModScreen
 * adds one more route for an externally supplied modification. When a route is navigated to, its
 * handler usually first asks the navigation service whether forward navigation is allowed. It then
 * builds a view with the shared image service and a presenter from the view, the URI and the
 * service container, and passes both to AddScreen. The map and modification screens are built once
 * and reused on later visits.
 */
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Class to manage the screens in the core assembly.
    /// It sets up the controls and presenters for each screen.
    /// </summary>
    public class CoreScreenManager
    {
        private NavigationService navigationService;  // The navigation service for the app.
        private IImageService imageService; // Service to fetch images for the screens.

        private IServiceMgr serviceMgr; // The application container.

        // The map view.
        private object mapView;

        // The map presenter.
        private object mapPresenter;

        //modification screen
        private IModification modificationInstance;
        /// <summary>
        /// Built on the first visit to the modification route and kept for reuse; null until then.
        /// </summary>
        private UserControl modificationView;
        /// <summary>
        /// Created together with modificationView and reused with it; later visits do not pass
        /// their URI to it.
        /// </summary>
        private IPresenter modificationPresenter;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="navigationService">Service to handle navigation in the active application container.</param>
        /// <param name="imageService">Service to get images for the screens.</param>
        /// <param name="serviceMgr">The application container.</param>
        public CoreScreenManager(NavigationService navigationService, IImageService imageService, IServiceMgr serviceMgr)
        {
            this.navigationService = navigationService;
            this.imageService = imageService;
            this.serviceMgr = serviceMgr;

            // Establish the URI for each screen and the method calls that will respond to the URI navigations.
            navigationService.AddScreen("Mobile/Home", new ScreenHandler(ShowMobileHome));
            // The Tools route opens the setup screen. The string-and-handler overload of AddScreen
            // registers a route, while the view-and-presenter overload used in the handlers below
            // hands over a built screen.
            navigationService.AddScreen("Mobile/Tools", new ScreenHandler(ShowSetup));
            navigationService.AddScreen("Mobile/GPS", new ScreenHandler(ShowGPS));
            navigationService.AddScreen("Mobile/Help", new ScreenHandler(ShowHelp));
            navigationService.AddScreen("Mobile/Sync", new ScreenHandler(ShowSync));
            navigationService.AddScreen("Mobile/Map", new ScreenHandler(ShowMap));
            navigationService.AddScreen("Mobile/SyncResults", new ScreenHandler(ShowSyncResults));
            navigationService.AddScreen("Mobile/PageHome", new ScreenHandler(ShowPageHome));
            navigationService.AddScreen("Mobile/LookupSearch", new ScreenHandler(ShowLookupSearch));
            navigationService.AddScreen("Mobile/LookupSearchWithAttach", new ScreenHandler(ShowLookupSearchWithAttach));
            navigationService.AddScreen("Mobile/Components/Signs/Supports/Search", new ScreenHandler(ShowSupportSearch));
            // Add and Edit share one handler; the only difference reaching it is the URI, which
            // goes unchanged to the presenter.
            navigationService.AddScreen("Mobile/Child/Add", new ScreenHandler(ShowEditChild));
            navigationService.AddScreen("Mobile/Child/Edit", new ScreenHandler(ShowEditChild));
            navigationService.AddScreen("Mobile/Find", new ScreenHandler(ShowFind));
            navigationService.AddScreen("Mobile/SearchList", new ScreenHandler(ShowSearchList));
            navigationService.AddScreen("Mobile/GroupList", new ScreenHandler(ShowGroupList));
        }

        #region External Mod Screen Methods
        /// <summary>
        /// Adds a screen for the specific modifications that can be set up by the customer. 
        /// </summary>
        public void AddModScreen(IModification modification)
        {
            // The route is registered on each call. The instance is asked for its view and
            // presenter only when the route is first shown; after that, a new instance stored here
            // does not replace the cached view and presenter.
            navigationService.AddScreen("Mobile/Locate", new ScreenHandler(ShowModScreen));
            //keep this object, and call it actively when needed.
            modificationInstance = modification;
        }
        #endregion

        #region Private Screen Functions

        private void ShowMobileHome(string uri)
        {
            // If the navigation service refuses forward navigation to this URI, the handler
            // returns without building anything.
            if (!navigationService.CheckIfWeCanNavigatorForward(uri))
            {
                return;
            }

            // The home view is the only view here that receives the navigation service field
            // directly.
            MobileHomeScrn homeScreen = new MobileHomeScrn(navigationService, imageService);
            MobileHomeScrnPresenter homePresenter = new MobileHomeScrnPresenter(homeScreen, uri, serviceMgr);
            navigationService.AddScreen(homeScreen, homePresenter);
        }

        private void ShowSetup(string uri)
        {
            if (!navigationService.CheckIfWeCanNavigatorForward(uri))
            {
                return;
            }

            SetupView setupView = new SetupView(imageService);
            SetupPresenter setupPresenter = new SetupPresenter(setupView, uri, serviceMgr);
            navigationService.AddScreen(setupView, setupPresenter);
        }

        private void ShowGPS(string uri)
        {
            // This handler, and the lookup, lookup-with-attach, support search and search list
            // handlers, build and push their screen without the forward-navigation check.
            GPSView gpsView = new GPSView(imageService);
            GPSPresenter gpsPresenter = new GPSPresenter(gpsView, uri, serviceMgr);
            navigationService.AddScreen(gpsView, gpsPresenter);
        }

        private void ShowModScreen(string uri)
        {
            if (!navigationService.CheckIfWeCanNavigatorForward(uri))
            {
                return;
            }

            //show modification screen
            if (modificationView == null)
            {
                // The route is registered only by AddModScreen, which also stores
                // modificationInstance, so the instance is set whenever navigation reaches this
                // line.
                modificationView = modificationInstance.GetView(imageService);
                modificationPresenter = modificationInstance.GetPresenter(modificationView, uri, serviceMgr);
            }
            // Every visit pushes the same cached pair, built with the URI of the first visit.
            navigationService.AddScreen(modificationView, modificationPresenter);
        }

        private void ShowHelp(string uri)
        {
            if (!navigationService.CheckIfWeCanNavigatorForward(uri))
            {
                return;
            }

            // No view or presenter is built here; the help request goes to the navigation service
            // with the URI.
            navigationService.ShowHelp(uri);
        }

        private void ShowEditChild(string uri)
        {
            if (!navigationService.CheckIfWeCanNavigatorForward(uri))
            {
                return;
            }

            EditChildView view = new EditChildView(imageService);
            EditChildPresenter presenter = new EditChildPresenter(view, uri, serviceMgr);
            navigationService.AddScreen(view, presenter);
        }

        private void ShowLookupSearch(string uri)
        {
            LookupSearchView view = new LookupSearchView(imageService);
            LookupSearchPresenter presenter = new LookupSearchPresenter(view, uri, serviceMgr);
            navigationService.AddScreen(view, presenter);
        }

        private void ShowLookupSearchWithAttach(string uri)
        {
            LookupSearchWithAttachView view = new LookupSearchWithAttachView(imageService);
            LookupSearchWithAttachPresenter presenter = new LookupSearchWithAttachPresenter(view, uri, serviceMgr);
            navigationService.AddScreen(view, presenter);
        }

        private void ShowSync(string uri)
        {
            // Sync uses its own guard instead of the forward-navigation check.
            if (!navigationService.CheckIfWeCanSync())
            {
                return;
            }
            // A URI containing skip=true anywhere, such as one ending in ?skip=true, syncs without
            // asking. Otherwise the user must answer Yes in the confirmation box.
            bool doSync = false;
            // If we are starting sync due to application start, then it will be skipped setting.
            if (uri.IndexOf("skip=true") > -1)
            {
                doSync = true;
            }
            else if (MessageBox.Show("Are you sure you want to sync?", "Quaterio", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                doSync = true;
            }

            if (doSync)
            {
                // The screen stack is reset through the INavigationService fetched from the
                // container before the sync view is created and added. The same lookup supplies
                // the view's navigation service.
                serviceMgr.GetService<INavigationService>().ResetScreenStack();
                SyncView view = new SyncView(imageService, serviceMgr.GetService<INavigationService>());
                SyncPresenter presenter = new SyncPresenter(view, uri, serviceMgr);
                navigationService.AddScreen(view, presenter);
            }
        }

        private void ShowSyncResults(string uri)
        {
            if (!navigationService.CheckIfWeCanNavigatorForward(uri))
            {
                return;
            }

            SyncResultsView view = new SyncResultsView(imageService);
            SyncResultsPresenter presenter = new SyncResultsPresenter(view, uri, serviceMgr);
            navigationService.AddScreen(view, presenter);
        }

        private void ShowMap(string uri)
        {
            if (!navigationService.CheckIfWeCanNavigatorForward(uri))
            {
                return;
            }

            // Check to make sure the player is installed.
            Microsoft.Win32.RegistryKey installKey;
            // Three registry keys under the local machine hive are tried in turn. The first one
            // present counts as an installed map control, and each later lookup runs only if the
            // previous one returned null.
            installKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\ESRI\\ArcGIS");
            if (installKey == null)
            {
                installKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\ESRI\\Mobile10.0");
            }

            if (installKey == null)
            {
                installKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\ESRI\\Mobile3.0");
            }

            // With no key found, the user is told and no map screen is shown.
            if (installKey == null)
            {
                MessageBox.Show("This device does not have a map control installed. Please contact the GIS Administrator for installation.", "Quaterio");
                return;
            }
            // The key only serves as an existence test, so it is closed at once.
            installKey.Close();

             DisplayESRIMapView(uri);          
        }

        private void DisplayESRIMapView(string uri)
        {
            // See if the map has been created yet.  If not, create it now;
            if (mapView == null)
            {
                // The map view is created on the first map visit and kept for the manager's
                // lifetime in an object field, so the casts below restore its type.
                mapView = new MapView();
            }

            if (mapPresenter == null)
            {
                // The first visit passes the URI to the presenter constructor; every later visit
                // reuses the presenter and hands it the new URI through SelectAsset.
                mapPresenter = new MapPresenter((MapView)mapView, uri, serviceMgr);
            }
            else
            {
                ((MapPresenter)mapPresenter).SelectAsset(uri);
            }

            navigationService.AddScreen((MapView)mapView, (MapPresenter)mapPresenter);
        }

        private void ShowFind(string uri)
        {
            if (!navigationService.CheckIfWeCanNavigatorForward(uri))
            {
                return;
            }

            FindView view = new FindView(imageService);
            FindPresenter presenter = new FindPresenter(view, uri, serviceMgr);
            navigationService.AddScreen(view, presenter);
        }

        private void ShowPageHome(string uri)
        {
            if (!navigationService.CheckIfWeCanNavigatorForward(uri))
            {
                return;
            }

            // The page home view is built without the image service.
            HomeScrn view = new HomeScrn();
            PageHomeScrnPresenter presenter = new PageHomeScrnPresenter(view, uri, serviceMgr);
            navigationService.AddScreen(view, presenter);
        }

        private void ShowSupportSearch(string uri)
        {
            SupportSearchView view = new SupportSearchView(imageService);
            SupportSearchPresenter presenter = new SupportSearchPresenter(view, uri, serviceMgr);
            navigationService.AddScreen(view, presenter);
        }

        private void ShowSearchList(string uri)
        {
            SearchView view = new SearchView(imageService);
            SearchPresenter presenter = new SearchPresenter(view, uri, serviceMgr);
            navigationService.AddScreen(view, presenter);
        }

        private void ShowGroupList(string uri)
        {
            if (!navigationService.CheckIfWeCanNavigatorForward(uri))
            {
                return;
            }

            GroupListView view = new GroupListView(imageService);
            // The group list view is paired with MapGroupListPresenter.
            MapGroupListPresenter presenter = new MapGroupListPresenter(view, uri, serviceMgr);
            navigationService.AddScreen(view, presenter);
        }
        #endregion
    }
}
