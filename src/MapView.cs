/*
 * Hosts a mobile map control inside a user control, with one map service added as its data source
 * and one map action added to its actions, and hands the control and the service to callers. The
 * constructor runs the designer setup first and only then initializes the map action. Close and
 * cancel events are stored in private delegate fields through custom add and remove accessors.
 */
using ESRI.ArcGIS.Mobile;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace QuateRio.Mobile.Core
{
    public class MapView : System.Windows.Forms.UserControl, IMapView
    {

        #region Designer Code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is the container passed to the map service and map action constructors;
            // it is disposed only on explicit disposal, not from finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mobileMapControl = new ESRI.ArcGIS.Mobile.Map();
            this.mobileMapService = new ESRI.ArcGIS.Mobile.MobileServices.MobileService(this.components);
            this.mobileMapAction = new MobileMapAction(this.components);
            this.SuspendLayout();
            // 
            // mobileMapControl
            // 
            this.mobileMapControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.mobileMapControl.DataSources.Add(this.mobileMapService);
            this.mobileMapControl.Location = new System.Drawing.Point(0, 0);
            this.mobileMapControl.MapActions.Add(this.mobileMapAction);
            this.mobileMapControl.Name = "No basemap available";
            this.mobileMapControl.Size = new System.Drawing.Size(240, 250);
            this.mobileMapControl.SnappingEnvironment.Active = true;
            this.mobileMapControl.SnappingEnvironment.ShowSegmentLength = false;
            this.mobileMapControl.SnappingEnvironment.ShowTips = false;
            this.mobileMapControl.SnappingEnvironment.ShowToleranceRadius = true;
            this.mobileMapControl.SnappingEnvironment.SignificantDigits = ((short)(2));
            this.mobileMapControl.SnappingEnvironment.Tolerance = 10;
            this.mobileMapControl.TabIndex = 0;
            this.mobileMapControl.Text = "No basemap available";
            // 
            // MapView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.mobileMapControl);
            this.Name = "MapView";
            this.Size = new System.Drawing.Size(240, 250);
            this.ResumeLayout(false);
        }
        #endregion

        private ButtonClickedEventHandler closeHandler;
        /// <summary>
        /// Handlers are combined into closeHandler; adding the same handler twice means it is
        /// called twice.
        /// </summary>
        public event ButtonClickedEventHandler CloseBtnPressed
        {
            add { closeHandler += value; }
            remove { closeHandler -= value; }
        }

        private ButtonClickedEventHandler cancelHandler;
        public event ButtonClickedEventHandler CancelBtnPressed
        {
            add { cancelHandler += value; }
            remove { cancelHandler -= value; }
        }

        private ESRI.ArcGIS.Mobile.Map mobileMapControl;
        private ESRI.ArcGIS.Mobile.MobileServices.MobileService mobileMapService;
        private MobileMapAction mobileMapAction;

        public MapView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because that is where mobileMapAction is created;
            // before it the field is null.
            mobileMapAction.Initialize();
        }

        /// <summary>
        /// Returns the live control shown on screen, so changes a caller makes take effect on the
        /// displayed map.
        /// </summary>
        public ESRI.ArcGIS.Mobile.Map GetMapControl()
        {
            return mobileMapControl;
        }

        public ESRI.ArcGIS.Mobile.MobileServices.MobileService GetMapService()
        {
            return mobileMapService;
        }
    }
}
