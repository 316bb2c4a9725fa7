// Stand-in for ESRI ArcGIS Mobile drawing (Display, MapImage, Symbol, paint operations): a small
// replacement written from the callers in src/, drawing with GDI+ on the map's offscreen buffer.
// Transparency is a percentage: 0 is opaque, 100 is invisible.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile
{
    public class Display
    {
        private readonly Bitmap buffer;
        private readonly double left, top, resolution;

        internal Display(Map map, Graphics graphics, Bitmap buffer)
        {
            OwnerMap = map;
            Graphics = graphics;
            Extent = map.GetExtent();
            left = Extent.XMin;
            top = Extent.YMax;
            resolution = map.Resolution;
            this.buffer = buffer;
        }

        // A measuring display (the map's full-extent pass): nothing is drawn, the coordinates given to
        // DrawPolygon and the symbols are kept in Measured, and the extent is unbounded.
        internal Display(Map map)
        {
            OwnerMap = map;
            Extent = map.GetFullExtent();
            Measured = new CoordinateCollection();
        }

        internal CoordinateCollection Measured { get; private set; }

        public Map OwnerMap { get; private set; }
        public Graphics Graphics { get; private set; }
        public Envelope Extent { get; private set; }
        /// <summary>
        /// This is always false here. In ArcGIS Mobile it turns true when the map cancels a draw,
        /// so drawing loops that check it never stop early in this stub.
        /// </summary>
        public bool DrawingCancelled { get { return false; } }

        public void DrawPolygon(Pen pen, Brush brush, CoordinateCollection coordinates)
        {
            Polygon polygon = new Polygon();
            polygon.AddPart(coordinates);
            DrawPolygon(pen, brush, polygon);
        }

        // Parts are filled even-odd, so inner rings are holes.
        public void DrawPolygon(Pen pen, Brush brush, Polygon polygon)
        {
            if (Measured != null)
            {
                foreach (CoordinateCollection part in polygon.Parts)
                    Measured.AddRange(part);
                return;
            }
            using (GraphicsPath path = new GraphicsPath(FillMode.Alternate))
            {
                foreach (CoordinateCollection part in polygon.Parts)
                {
                    if (part.Count > 1)
                        path.AddPolygon(ToClient(part));
                }
                Graphics.FillPath(brush, path);
                Graphics.DrawPath(pen, path);
            }
        }

        public void DrawMapImage(MapImage image, int x, int y, int transparency)
        {
            Bitmap b = image.Bitmap;
            Rectangle area = new Rectangle(x, y, b.Width, b.Height);
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix { Matrix33 = Alpha(transparency) / 255f });
                Graphics.DrawImage(b, area, 0, 0, b.Width, b.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        // A copy of what is drawn so far in that area of the map; the caller disposes it.
        public Bitmap GetBitmap(Rectangle area)
        {
            Graphics.Flush();
            Bitmap b = new Bitmap(Math.Max(area.Width, 1), Math.Max(area.Height, 1));
            using (Graphics g = Graphics.FromImage(b))
            {
                g.CompositingMode = CompositingMode.SourceCopy;
                g.DrawImage(buffer, new Rectangle(0, 0, area.Width, area.Height), area, GraphicsUnit.Pixel);
            }
            return b;
        }

        internal PointF[] ToClient(params Coordinate[] coordinates)
        {
            PointF[] points = new PointF[coordinates.Length];
            for (int i = 0; i < points.Length; i++)
                points[i] = new PointF((float)((coordinates[i].X - left) / resolution), (float)((top - coordinates[i].Y) / resolution));
            return points;
        }

        private PointF[] ToClient(CoordinateCollection coordinates)
        {
            return ToClient(coordinates.ToArray());
        }

        internal static int Alpha(int transparency)
        {
            return 255 * (100 - Math.Max(0, Math.Min(100, transparency))) / 100;
        }
    }

    // Wraps a bitmap for drawing; disposing it leaves the bitmap to its owner.
    public class MapImage : IDisposable
    {
        public MapImage(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        internal Bitmap Bitmap { get; private set; }

        public void Dispose()
        {
            Bitmap = null;
        }
    }

    public enum PointPaintStyle
    {
        Circle
    }

    public abstract class PaintOperation
    {
        // Draws a point (one coordinate) or a line (two).
        internal abstract void Draw(Graphics g, PointF[] points);
    }

    // A circle of the given diameter in pixels.
    public class PointPaintOperation : PaintOperation
    {
        private readonly Color outline, fill;
        private readonly int outlineWidth, size;

        public PointPaintOperation(Color outlineColor, int outlineWidth, int outlineTransparency, Color fillColor, int fillTransparency, int size, PointPaintStyle style)
        {
            outline = Color.FromArgb(Display.Alpha(outlineTransparency), outlineColor);
            fill = Color.FromArgb(Display.Alpha(fillTransparency), fillColor);
            this.outlineWidth = outlineWidth;
            this.size = size;
        }

        internal override void Draw(Graphics g, PointF[] points)
        {
            RectangleF r = new RectangleF(points[0].X - size / 2f, points[0].Y - size / 2f, size, size);
            using (Brush brush = new SolidBrush(fill))
                g.FillEllipse(brush, r);
            using (Pen pen = new Pen(outline, outlineWidth))
                g.DrawEllipse(pen, r);
        }
    }

    public class StrokePaintOperation : PaintOperation
    {
        private readonly Color color;
        private readonly int width;

        public StrokePaintOperation(Color color, int width, int transparency)
        {
            this.color = Color.FromArgb(Display.Alpha(transparency), color);
            this.width = width;
        }

        internal override void Draw(Graphics g, PointF[] points)
        {
            using (Pen pen = new Pen(color, width))
                g.DrawLines(pen, points);
        }
    }

    public class Symbol
    {
        private readonly PaintOperation paintOperation;

        public Symbol(PaintOperation paintOperation)
        {
            this.paintOperation = paintOperation;
        }

        public void DrawPoint(Display display, Coordinate point)
        {
            if (display.Measured != null)
                display.Measured.Add(point);
            else
                paintOperation.Draw(display.Graphics, display.ToClient(point));
        }

        public void DrawLine(Display display, Coordinate start, Coordinate end)
        {
            if (display.Measured != null)
                display.Measured.AddRange(new Coordinate[] { start, end });
            else
                paintOperation.Draw(display.Graphics, display.ToClient(start, end));
        }
    }
}
