// Stand-in for the ESRI ArcGIS Mobile map control: a small replacement written from the callers in
// src/. A WinForms control that keeps a view (centre and map units per pixel), converts map to
// screen and back, draws the graphic layers with GDI+ and hands mouse events to its map action.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MapActions;

namespace ESRI.ArcGIS.Mobile
{
    public class Map : Control
    {
        private Envelope view, paintFullExtent;
        private bool measuring;
        private MapAction currentMapAction;
        private Bitmap buffer;

        public Map()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            MapActions = new MapActionCollection(this);
        }

        public DataSourceCollection DataSources { get; } = new DataSourceCollection();
        public MapActionCollection MapActions { get; }
        public SnappingEnvironment SnappingEnvironment { get; } = new SnappingEnvironment();
        public MapGraphicLayerCollection MapGraphicLayers { get; } = new MapGraphicLayerCollection();
        public MapLayerCollection MapLayers { get; } = new MapLayerCollection();

        // Raised on every paint, after the layers are drawn.
        public new event EventHandler<MapPaintEventArgs> Paint;

        public bool IsValid { get { return MeasureFullExtent() != null; } }

        public MapAction CurrentMapAction
        {
            get { return currentMapAction; }
            set
            {
                if (value == currentMapAction)
                    return;
                if (currentMapAction != null)
                    currentMapAction.SetActive(false);
                currentMapAction = value;
                if (value != null)
                {
                    value.Map = this;
                    value.SetActive(true);
                }
                Invalidate();
            }
        }

        // The real control takes the full extent from its basemap. This one has none: the full extent
        // is where the graphic layers draw. While it is null (nothing drawn) the map is not valid and
        // GetFullExtent gives the current view.
        public Envelope GetFullExtent()
        {
            Envelope full = MeasureFullExtent();
            return full == null ? GetExtent() : new Envelope(full);
        }

        // A measuring pass: each layer draws on a display that records the map coordinates it is
        // given and whose full extent is unbounded. The union, at least a minimum size (for a single
        // point: 1/50000 of the coordinates' magnitude, as the units are unknown), is widened by 10 %
        // on each side. Measured again on every use (once per paint), so it follows the layers as their
        // features change.
        private Envelope MeasureFullExtent()
        {
            if (measuring)
                return new Envelope(double.NegativeInfinity, double.NegativeInfinity, double.PositiveInfinity, double.PositiveInfinity);
            if (paintFullExtent != null)
                return paintFullExtent;
            CoordinateCollection drawn;
            measuring = true;
            try
            {
                Display display = new Display(this);
                foreach (MapGraphicLayer layer in MapGraphicLayers)
                    layer.DrawLayer(display);
                drawn = display.Measured;
            }
            finally
            {
                measuring = false;
            }
            if (drawn.Count == 0)
                return null;
            Envelope e = drawn.GetEnvelope();
            double min = Math.Max(Math.Max(Math.Abs(e.XCenter), Math.Abs(e.YCenter)) / 50000, 1e-6);
            return new Envelope(e.GetCenter(), Math.Max(e.Width, min) * 1.2, Math.Max(e.Height, min) * 1.2);
        }

        // A copy of the view: the requested extent widened to the shape of the client area.
        public Envelope GetExtent()
        {
            Envelope e = View;
            return new Envelope(e.GetCenter(), ViewWidth * Resolution, ViewHeight * Resolution);
        }

        // The whole envelope stays in view, also when the control is resized. An envelope with no
        // size only moves the centre.
        public void SetExtent(Envelope extent)
        {
            if (extent.Width > 0 || extent.Height > 0)
                view = new Envelope(extent);
            else
                CenterAt(extent.GetCenter());
            Invalidate();
        }

        public void CenterAt(Coordinate coordinate)
        {
            view = View;
            view.CenterAt(coordinate);
            Invalidate();
        }

        // Moves the content by dx, dy pixels (it follows the finger).
        public void Pan(int dx, int dy)
        {
            Envelope e = View;
            CenterAt(new Coordinate(e.XCenter - dx * Resolution, e.YCenter + dy * Resolution));
        }

        public Point ToClient(Coordinate coordinate)
        {
            Envelope e = GetExtent();
            double res = Resolution;
            return new Point((int)Math.Round((coordinate.X - e.XMin) / res), (int)Math.Round((e.YMax - coordinate.Y) / res));
        }

        public Coordinate ToMap(Point point)
        {
            Envelope e = GetExtent();
            double res = Resolution;
            return new Coordinate(e.XMin + point.X * res, e.YMax - point.Y * res);
        }

        // Until SetExtent is called the map shows the first full extent found.
        private Envelope View
        {
            get
            {
                if (view == null)
                    view = MeasureFullExtent();
                return new Envelope(view ?? new Envelope(0, 0, ViewWidth, ViewHeight));
            }
        }

        // Map units per pixel (1 while the view has no size).
        internal double Resolution
        {
            get
            {
                Envelope e = View;
                double res = Math.Max(e.Width / ViewWidth, e.Height / ViewHeight);
                return res > 0 ? res : 1;
            }
        }

        private int ViewWidth { get { return Math.Max(ClientSize.Width, 1); } }
        private int ViewHeight { get { return Math.Max(ClientSize.Height, 1); } }

        // Order: background, basemap layers (nothing to draw), graphic layers, Paint handlers. The
        // full extent is measured once for the whole paint.
        protected override void OnPaint(PaintEventArgs e)
        {
            if (buffer == null || buffer.Size != ClientSize)
            {
                if (buffer != null)
                    buffer.Dispose();
                buffer = new Bitmap(ViewWidth, ViewHeight);
            }
            paintFullExtent = MeasureFullExtent();
            try
            {
                using (Graphics g = Graphics.FromImage(buffer))
                {
                    g.Clear(BackColor);
                    Display display = new Display(this, g, buffer);
                    foreach (MapGraphicLayer layer in MapGraphicLayers)
                        layer.DrawLayer(display);
                    if (Paint != null)
                        Paint(this, new MapPaintEventArgs(display));
                }
            }
            finally
            {
                paintFullExtent = null;
            }
            e.Graphics.DrawImage(buffer, 0, 0, buffer.Width, buffer.Height);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (currentMapAction != null)
                currentMapAction.MouseDown(new MapMouseEventArgs(e, ToMap(e.Location)));
        }

        // Moves are passed on only while a button is down, as on a touch screen.
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.None && currentMapAction != null)
                currentMapAction.MouseMove(new MapMouseEventArgs(e, ToMap(e.Location)));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (currentMapAction != null)
                currentMapAction.MouseUp(new MapMouseEventArgs(e, ToMap(e.Location)));
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (currentMapAction != null)
                currentMapAction.DoubleClick(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && buffer != null)
                buffer.Dispose();
            base.Dispose(disposing);
        }
    }

    public abstract class MapGraphicLayer
    {
        protected MapGraphicLayer(string name)
        {
            LayerName = name;
        }

        public string LayerName { get; set; }

        protected virtual void Draw(Display display)
        {
        }

        internal void DrawLayer(Display display)
        {
            Draw(display);
        }
    }

    public class MapGraphicLayerCollection : List<MapGraphicLayer>
    {
    }

    public class MapLayerCollection : List<MapLayer>
    {
    }

    public class DataSourceCollection : List<DataSource>
    {
    }

    // Adding an action gives it the map, and makes it current if there is none.
    public class MapActionCollection : Collection<MapAction>
    {
        private readonly Map map;

        internal MapActionCollection(Map map)
        {
            this.map = map;
        }

        protected override void InsertItem(int index, MapAction item)
        {
            base.InsertItem(index, item);
            item.Map = map;
            if (map.CurrentMapAction == null)
                map.CurrentMapAction = item;
        }
    }

    public class SnappingEnvironment
    {
        public bool Active { get; set; }
        public bool ShowSegmentLength { get; set; }
        public bool ShowTips { get; set; }
        public bool ShowToleranceRadius { get; set; }
        public short SignificantDigits { get; set; }
        public int Tolerance { get; set; }
    }

    public class MapMouseEventArgs : MouseEventArgs
    {
        internal MapMouseEventArgs(MouseEventArgs e, Coordinate mapCoordinate)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            MapCoordinate = mapCoordinate;
        }

        public Coordinate MapCoordinate { get; private set; }
    }

    public class MapPaintEventArgs : EventArgs
    {
        internal MapPaintEventArgs(Display display)
        {
            Display = display;
        }

        public Display Display { get; private set; }
    }
}
