/*
 * Drives the GPS screen: it listens for GPS events, shows each fix on the view and, when the user
 * selects, hands the current position to subscribers and navigates back. GPS events come in
 * through gpsService_StateChanged, which passes them to the navigation service's UpdateUI so that
 * UpdateData refreshes the cached fix fields and the view. SelectBtnPressed relies on those cached
 * fields, so it only succeeds after at least one usable event. Unload removes the GPS subscription
 * made in the constructor.
 */
using System;

namespace QuateRio.Mobile.Core
{
    public class GPSPresenter : PresenterBase, IPresenter
    {
        IGPSView view;
        IServiceMgr serviceMgr;
        EventHandler gpsEventHandler;
        EventHandler updateDataHandler;
        /// <summary>
        /// Incremented on every UpdateData call and shown on the view as the count of updates
        /// received.
        /// </summary>
        int statusCount;
        double latitude = 0;
        double longitude = 0;
        /// <summary>
        /// The coordinates sent on selection. They equal longitude and latitude when no transform
        /// applies, and each update zeroes them before recomputing.
        /// </summary>
        double x = 0;
        double y = 0;
        bool usingTrimbleSDK;

        /// <summary>
        /// Starts as "Unknown" with an empty type, so a selection before any GPS update is
        /// rejected.
        /// </summary>
        string fixQuality = "Unknown";
        string fixType = "";

        GPSEventArgs lastGpsEventArg;
        
        public GPSPresenter(IGPSView view, string uri, IServiceMgr serviceMgr) : base(uri)
        {
            screen = "Mobile/GPS";
            this.view = view;
            this.serviceMgr = serviceMgr;

            // Subscribe to GPS events
            gpsEventHandler = new EventHandler
                (gpsService_StateChanged);
            updateDataHandler = new EventHandler(UpdateData);
            // Unload passes the stored gpsEventHandler back to Unsubscribe to remove this
            // subscription.
            serviceMgr.GetService<IEventChannel>().Subscribe(
               MobileEventType.GPS, gpsEventHandler);

            view.SelectBtnPressed += new ButtonClickedEventHandler(SelectBtnPressed);
            view.CloseBtnPressed += new ButtonClickedEventHandler(CloseBtnPressed);
            // The X/Y fields are shown only when the coordinate service is not working in plain
            // latitude/longitude.
            view.ShowXYFields(!(this.serviceMgr.GetService<ICoordinateTransformService>().IsLatLong()));
            usingTrimbleSDK = serviceMgr.GetService<IGPSService>().UsingTrimbleSDK();
            view.ShowEstimatedAccuracy(usingTrimbleSDK);

            if (usingTrimbleSDK)
            {
                view.ChangeLabels("GNSS:","DGPS Status:");
            }
        }

        void gpsService_StateChanged(object sender, EventArgs args)
        {
            // This is a multi-threaded situation.  We need to update
            // the UI in the correct thread.  Relay to UpdateData.
            serviceMgr.GetService<INavigationService>().
                UpdateUI(updateDataHandler, args);
        }

        void UpdateData(object sender, EventArgs e)
        {
            // The fix data is read from sender, which must be a GPSEventArgs or the cast throws.
            GPSEventArgs args = (GPSEventArgs)sender;
            lastGpsEventArg = args;
            fixQuality = args.FixQuality;
            fixType = args.FixType;
            latitude = args.Latitude;
            longitude = args.Longitude;
            // x and y are reset so that a rejected fix leaves zeros rather than the previous
            // position.
            x = 0;
            y = 0;

            statusCount++;
            string sLat = "";
            string sLong = "";
            string sX = "";
            string sY = "";

            // When usingTrimbleSDK is set, a position is shown only while the quality reads
            // "Calculating Positions". Otherwise any fix type other than empty or "Unknown" is
            // enough.
            if (!usingTrimbleSDK || (fixQuality == "Calculating Positions"))
            {
                if ( (fixType.CompareTo("Unknown") !=0 ) &&
                     (fixType.Length != 0) )
                {
                    sLat = latitude.ToString();
                    sLong = longitude.ToString();

                    // x takes longitude and y latitude before the optional transform rewrites them
                    // in place.
                    x = longitude;
                    y = latitude;

                    if (!this.serviceMgr.GetService<ICoordinateTransformService>().IsLatLong())
                    {
                        this.serviceMgr.GetService<ICoordinateTransformService>().Transform(ref x, ref y);
                        sX = x.ToString() + " " + this.serviceMgr.GetService<ICoordinateTransformService>().UnitType;
                        sY = y.ToString() + " " + this.serviceMgr.GetService<ICoordinateTransformService>().UnitType;
                    }
                }
            }
            // The view always gets the raw event fields, while the position strings stay empty for
            // rejected fixes.
            view.Update(statusCount.ToString(),
                args.FixQuality, args.FixType, args.SatellitesInView,
                args.SatellitesInSolution, args.HDOP, args.PDOP,
                sLat, sLong, sX, sY, args.Accuracy);
        }

        void CloseBtnPressed()
        {
            serviceMgr.GetService<INavigationService>().Back();
        }

        void SelectBtnPressed()
        {

            // Select the current x/y only if valid
            if ((usingTrimbleSDK && (fixQuality != "Calculating Positions")) ||
                (fixType.CompareTo("Unknown") == 0) ||
                (fixType.Length == 0))
            {
                // This validity test is the exact negation of the display rule in UpdateData, so
                // selection is refused exactly when no position was shown.
                serviceMgr.GetService<IMessageService>().
                    DisplayMessage("Unable to get position.", MessageType.Warning);

            }
            else
            {
                // lastGpsEventArg is set here, because a valid fixType can only come from an
                // UpdateData call.
                serviceMgr.GetService<ISubscriberService>().RaiseXYSelected(x, y,
                    lastGpsEventArg.Accuracy, lastGpsEventArg.GPSDate, lastGpsEventArg.FixType,lastGpsEventArg.ReceiverType, lastGpsEventArg.HDOP,
                    lastGpsEventArg.PDOP);
                serviceMgr.GetService<INavigationService>().Back();
            }
        }

        /// <summary>
        /// Only the GPS subscription is removed; the view button handlers stay attached.
        /// </summary>
        public override void Unload()
        {
            // Unsubscribe from GPS events
            serviceMgr.GetService<IEventChannel>().Unsubscribe(
             MobileEventType.GPS, gpsEventHandler);

        }

    }
}
