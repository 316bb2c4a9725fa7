// Tests of the map, the map group list and GPS: the map's layers from their rows, its tools,
// the group list of a selection, the GPS screen and the map's locator, and the rules under them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using QuateRio.Mobile.Core;
using Xunit;

namespace QuateRio.Mobile.Tests
{
    /// <summary>The map (MapView, MobileMapAction, feature classes), the group list and GPS.</summary>
    public class MapTests
    {
        /// <summary>
        /// Reflection flags that reach non-public instance members: Control's OnMouseDown,
        /// OnMouseMove, OnMouseUp and OnClick, and private fields such as mapToolBar, mapTip and
        /// model.
        /// </summary>
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Shared by every test instance; it only draws the offsets of each test's own square.
        /// </summary>
        private static readonly Random Random = new Random();
        /// <summary>
        /// Static, so it is built once for the class and registers with the event channel only
        /// then; every GPS and locator test sends its fixes through this one publisher.
        /// </summary>
        private static readonly Receiver receiver = new Receiver();

        // Each test's records lie in a square of their own, far from every other test's (map units).
        private readonly double bx = Random.Next(1000, 9000) * 30, by = Random.Next(1000, 9000) * 30;

        /// <summary>
        /// xUnit builds a new instance for each test, so the screen stack is reset before every
        /// test and none starts on screens left by an earlier one.
        /// </summary>
        public MapTests()
        {
            TestProgram.Ui(() => TestProgram.Navigation.ResetScreenStack());
        }

        /// <summary>A second GPS receiver on the event channel, whose fixes the test hands out.</summary>
        public class Receiver
        {
            public event EventHandler Fixed;

            /// <summary>
            /// Registers this object on the event channel as a GPS publisher through its event
            /// named "Fixed", so whatever listens for GPS events receives the fixes Send raises.
            /// </summary>
            public Receiver()
            {
                TestProgram.Services.GetService<IEventChannel>().Publish(MobileEventType.GPS, this, "Fixed");
            }

            /// <summary>
            /// Latitude comes first and longitude second; fixType fills the fix-type slot and "GPS"
            /// the fix-quality slot, as the GPS screen assertions read them back.
            /// </summary>
            public void Send(double lat, double lon, string fixType, bool dops = true)
            {
                // With dops false, satellites in view, satellites in solution, HDOP and PDOP all
                // go out as ""; for example Send(lat, lon, "3D", false) gives four empty strings
                // where "9", "7", "1.1" and "2.0" would otherwise go.
                Func<string, string> given = value => dops ? value : "";
                TestProgram.Ui(() => Fixed(this, new GPSEventArgs(lat, lon, given("9"), given("7"), given("1.1"), given("2.0"), "GPS", fixType, "", "05/14/2024 15:30:00", "Test receiver")));
            }
        }

        /// <summary>A sign at x, y, announced as the edit screen announces a saved record.</summary>
        private static int Sign(double x, double y)
        {
            // The sign's ID is "MAP" followed by its oid, which is what the group-list rows and
            // the edit screen's name are checked against.
            int oid = TestProgram.NewSign("MAP", "_x", x, "_y", y);
            // The insert event is raised only after the row exists, so a layer that takes in the
            // record can find it; the hit tests right after each insert rely on this.
            Announce("_Signs", oid);
            return oid;
        }

        /// <summary>A marking (a line) with vertices given as x, y, break-follows triples.</summary>
        private static int Marking(params double[] v)
        {
            // Only whole triples count, since v.Length / 3 drops a trailing incomplete one.
            int oid = TestProgram.NewOid();
            TestProgram.Sql("INSERT INTO _Markings (_MarkingsOid, _ID, _Description) VALUES (@o, @id, 'Test line')", "@o", oid, "@id", "M" + oid);
            for (int i = 0; i < v.Length / 3; i++)
            {
                // Vertex keys are oid * 10 + i, for example 70, 71 and 72 for oid 7. _OrderedId is
                // 1-based, and a break-follows value of 1 ends a part after that vertex.
                TestProgram.Sql("INSERT INTO _Markings_cgCoordinates (_cgCoordinatesOid, _MarkingsOid, _OrderedId, _x, _y, _BreakFollows) VALUES (@c, @o, @n, @x, @y, @b)",
                    "@c", oid * 10 + i, "@o", oid, "@n", i + 1, "@x", v[3 * i], "@y", v[3 * i + 1], "@b", (int)v[3 * i + 2]);
            }
            Announce("_Markings", oid);
            return oid;
        }

        /// <summary>A zone (a polygon) with its ring given as x, y pairs.</summary>
        private static int Zone(params double[] v)
        {
            int oid = TestProgram.NewOid();
            TestProgram.Sql("INSERT INTO _Zones (_ZonesOid, _ID, _Description) VALUES (@o, @id, 'Test zone')", "@o", oid, "@id", "Z" + oid);
            // The ring is given without repeating its first vertex, so four pairs make a closed
            // square.
            for (int i = 0; i < v.Length / 2; i++)
            {
                TestProgram.Sql("INSERT INTO _Zones_cgPCoordinates (_cgPCoordinatesOid, _ZonesOid, _OrderedId, _x, _y) VALUES (@c, @o, @n, @x, @y)",
                    "@c", oid * 10 + i, "@o", oid, "@n", i + 1, "@x", v[2 * i], "@y", v[2 * i + 1]);
            }
            Announce("_Zones", oid);
            return oid;
        }

        /// <summary>
        /// Raises the data service's after-insert event for the table and oid, as a saved record
        /// would announce itself.
        /// </summary>
        private static void Announce(string table, int oid)
        {
            TestProgram.Ui(() => TestProgram.Services.GetService<IDataService>().RaiseAfterInsert(table, oid));
        }

        /// <summary>Opens the map from Home's link, showing x0, y0 to x1, y1.</summary>
        private static Map OpenMap(double x0, double y0, double x1, double y1)
        {
            // Opens the map with an empty query, so it is not centred on any record; the extent is
            // set only afterwards.
            TestProgram.Show("Mobile/Map?");
            Map map = TestProgram.Ui(() => ((MapView)TestProgram.View).GetMapControl());
            TestProgram.Ui(() => map.SetExtent(new Envelope(new Coordinate(x0, y0), new Coordinate(x1, y1))));
            return map;
        }

        private static FeatureClass Layer(Map map, string table)
        {
            // First throws when no graphic layer has the table name, and Cast throws when a layer
            // is not a FeatureClass.
            return TestProgram.Ui(() => map.MapGraphicLayers.Cast<FeatureClass>().First(layer => layer.TableName == table));
        }

        /// <summary>The oids a layer finds in the envelope x0, y0 to x1, y1.</summary>
        private static int[] Hits(FeatureClass layer, double x0, double y0, double x1, double y1)
        {
            // The oids come back in the layer's own order, and single-hit assertions compare
            // against one-element arrays.
            return TestProgram.Ui(() => layer.GetFeatures(new Envelope(new Coordinate(x0, y0), new Coordinate(x1, y1))).Features.Select(f => f.AssetOid).ToArray());
        }

        /// <summary>A finger put down at from, moved to to and lifted (a tap when they are the same).</summary>
        private static void Drag(Map map, Point from, Point to)
        {
            // Refreshes the map, then calls Control's protected OnMouseDown, OnMouseMove and
            // OnMouseUp by reflection with one left click; Move and Up both use the end point.
            TestProgram.Ui(delegate
            {
                map.Refresh();
                foreach (var step in new[] { Tuple.Create("Down", from), Tuple.Create("Move", to), Tuple.Create("Up", to) })
                {
                    typeof(Control).GetMethod("OnMouse" + step.Item1, Hidden).Invoke(map, new object[] { new MouseEventArgs(MouseButtons.Left, 1, step.Item2.X, step.Item2.Y, 0) });
                }
            });
        }

        /// <summary>
        /// With from equal to to, the move covers no distance, so the map sees a press and release
        /// in one place.
        /// </summary>
        private static void Tap(Map map, Point point)
        {
            Drag(map, point, point);
        }

        private static Point At(Map map, double x, double y)
        {
            return TestProgram.Ui(() => map.ToClient(new Coordinate(x, y)));
        }

        /// <summary>
        /// Values start at -3 and count up: Locator -3, Select -2, Pan -1, ZoomOut 0, ZoomIn 1 and
        /// FullExtent 2. Press multiplies them by a button width to get offsets from the map's
        /// middle.
        /// </summary>
        private enum Tool { Locator = -3, Select, Pan, ZoomOut, ZoomIn, FullExtent }

        /// <summary>A tap on a toolbar button: they sit along the map's bottom edge from its middle.</summary>
        private static void Press(Map map, Tool tool)
        {
            // Every button is taken to be as wide as the pan button's image.
            int width = TestProgram.Services.GetService<IImageService>().PanToolBtn.Width;
            Size size = TestProgram.Ui(() => map.ClientSize);
            // For example, with a 240-pixel client and 30-pixel buttons, Locator is at 120 - 90 +
            // 15 = 45 and FullExtent at 120 + 60 + 15 = 195, each 5 pixels above the bottom edge.
            Tap(map, new Point(size.Width / 2 + (int)tool * width + width / 2, size.Height - 5));
        }

        private static MapToolBar ToolBar(Map map)
        {
            // Reads the current action's private mapToolBar field; if that field is renamed,
            // GetField returns null and this throws.
            return (MapToolBar)typeof(MobileMapAction).GetField("mapToolBar", Hidden).GetValue(map.CurrentMapAction);
        }

        [Fact]
        public void MapDrawsSignsMarkingsAndZonesFromTheirRowsAndATapOnASignOpensItsTipThenTheSign()
        {
            // A 20-by-20 view around the test's square, opened before any record exists, so every
            // drawn record must reach the map through the events.
            Map map = OpenMap(bx - 10, by - 10, bx + 10, by + 10);
            int sign = Sign(bx, by);
            // Two parts: (-5,-5)-(5,-5), a break, then (5,5)-(8,5).
            int line = Marking(bx - 5, by - 5, 0, bx + 5, by - 5, 1, bx + 5, by + 5, 0, bx + 8, by + 5, 0);
            int zone = Zone(bx - 8, by + 2, bx - 2, by + 2, bx - 2, by + 8, bx - 8, by + 8);

            // A 2-by-2 box around the sign's point finds it, and the box up and to its right,
            // which does not hold the point, finds nothing.
            Assert.Equal(new[] { sign }, Hits(Layer(map, "_Signs"), bx - 1, by - 1, bx + 1, by + 1));
            Assert.Empty(Hits(Layer(map, "_Signs"), bx + 1, by + 1, bx + 2, by + 2));
            // The segment crosses the box with both ends outside it; the break leaves no segment across the gap.
            Assert.Equal(new[] { line }, Hits(Layer(map, "_Markings"), bx - 1, by - 6, bx + 1, by - 4));
            // This box sits between (5,-5) and (5,5), where the break follows the second vertex.
            Assert.Empty(Hits(Layer(map, "_Markings"), bx + 4, by - 1, bx + 6, by + 1));
            // A box inside the zone (no vertex or edge in it) finds the zone; one beside it does not.
            Assert.Equal(new[] { zone }, Hits(Layer(map, "_Zones"), bx - 6, by + 4, bx - 4, by + 6));
            Assert.Empty(Hits(Layer(map, "_Zones"), bx - 1.5, by + 4, bx - 1, by + 6));

            // Renders the map control into a bitmap of its own size, so the pixel checks below
            // read what the map drew.
            Bitmap drawn = TestProgram.Ui(delegate
            {
                Bitmap b = new Bitmap(map.Width, map.Height);
                map.DrawToBitmap(b, new Rectangle(Point.Empty, map.Size));
                return b;
            });
            // Painted: anything but white within a pixel of the point.
            Func<double, double, bool> painted = (x, y) =>
            {
                Point p = At(map, x, y);
                // The offsets i % 3 - 1 and i / 3 - 1 cover the 3-by-3 pixels around p: i = 0
                // gives (-1,-1) and i = 8 gives (1,1). Colours are compared as ARGB because Color
                // equality also compares names.
                return Enumerable.Range(0, 9).Any(i => drawn.GetPixel(p.X + i % 3 - 1, p.Y + i / 3 - 1).ToArgb() != Color.White.ToArgb());
            };
            // In order: the sign, the first part of the line, the gap at the break, the zone's
            // inside, and an empty spot.
            Assert.True(painted(bx, by));
            Assert.True(painted(bx, by - 5));
            Assert.False(painted(bx + 5, by));
            Assert.True(painted(bx - 5, by + 5));
            Assert.False(painted(bx + 2, by + 2));

            Press(map, Tool.Select);
            // With the select tool, a tap on the sign opens its map tip. The map is refreshed
            // before the tip's location is read.
            Tap(map, At(map, bx, by));
            TestProgram.Ui(() => map.Refresh());
            Point tip = TestProgram.Ui(() => ((MapTip)typeof(MobileMapAction).GetField("mapTip", Hidden).GetValue(map.CurrentMapAction)).Location);
            // A tap at a fixed offset from the tip's top-left corner opens the sign; the screen is
            // named from the layer and the sign's ID.
            Tap(map, new Point(tip.X + 205, tip.Y + 15));
            Assert.Equal("Edit Signs MAP" + sign, TestProgram.Presenter.ScreenName);
        }

        [Fact]
        public void MapFollowsChangedAndDeletedRecordsAndReloadsAfterSync()
        {
            Map map = OpenMap(bx - 10, by - 10, bx + 10, by + 10);
            int sign = Sign(bx, by);
            // Moves the sign 3 units right in its row. Only the raised update tells the open map,
            // and the next hit box is centred on the new x.
            TestProgram.Sql("UPDATE _Signs SET _x = @x WHERE _SignsOid = @o", "@x", bx + 3, "@o", sign);
            TestProgram.Ui(() => TestProgram.Services.GetService<IDataService>().RaiseAfterUpdate("_Signs", sign));
            Assert.Equal(new[] { sign }, Hits(Layer(map, "_Signs"), bx + 2, by - 1, bx + 4, by + 1));
            TestProgram.Sql("DELETE FROM _Signs WHERE _SignsOid = @o", "@o", sign);
            TestProgram.Ui(() => TestProgram.Services.GetService<IDataService>().RaiseAfterDelete("_Signs", sign));
            // After the delete event, the whole 20-by-20 view holds no sign.
            Assert.Empty(Hits(Layer(map, "_Signs"), bx - 10, by - 10, bx + 10, by + 10));

            int synced = TestProgram.NewOid();
            // This row is inserted with no event, so only the sync-complete reload can bring it
            // onto the map; after the reload it is the only sign in view.
            TestProgram.Sql("INSERT INTO _Signs (_SignsOid, _ID, _x, _y) VALUES (@o, @id, @x, @y)", "@o", synced, "@id", "SYNCED" + synced, "@x", bx, "@y", by);
            TestProgram.Ui(() => TestProgram.Services.GetService<IDataService>().RaiseSyncComplete());
            Assert.Equal(new[] { synced }, Hits(Layer(map, "_Signs"), bx - 10, by - 10, bx + 10, by + 10));
        }

        [Fact]
        public void ToolsZoomAtATapOrToABoxPanByTheDragGoToTheFullExtentAndABoxAroundSeveralOpensTheGroupList()
        {
            Map map = OpenMap(bx - 10, by - 10, bx + 10, by + 10);
            Sign(bx + 1, by + 1);
            Marking(bx - 2, by - 2, 0, bx - 1, by - 3, 0);
            Envelope start = TestProgram.Ui(() => map.GetExtent());
            Point p = new Point(60, 80);
            // c is the map point under pixel p, captured before any zoom, so the zoom-in centre
            // can be checked against it.
            Coordinate c = TestProgram.Ui(() => map.ToMap(p));

            Press(map, Tool.ZoomIn);
            Tap(map, p);
            Envelope e = TestProgram.Ui(() => map.GetExtent());
            // One zoom-in tap makes the view 0.8 times as wide and centred on the tapped point;
            // for example, 20 units become 16.
            Assert.Equal(start.Width * 0.8, e.Width, 6);
            Assert.Equal(c.X, e.XCenter, 6);
            Assert.Equal(c.Y, e.YCenter, 6);
            Press(map, Tool.ZoomOut);
            Tap(map, p);
            // Zooming out at the same pixel restores the width (16 / 0.8 = 20). Only the width is
            // checked, since the point under p moved with the first zoom.
            Assert.Equal(start.Width, TestProgram.Ui(() => map.GetExtent()).Width, 6);

            Press(map, Tool.ZoomIn);
            // Dragging with zoom-in draws a box from (-4,-4) to (4,2), and the map zooms to hold
            // that box but not a point half a unit beyond its far corner.
            Drag(map, At(map, bx - 4, by - 4), At(map, bx + 4, by + 2));
            e = TestProgram.Ui(() => map.GetExtent());
            Assert.True(e.Contains(bx - 3.9, by - 3.9) && e.Contains(bx + 3.9, by + 1.9) && !e.Contains(bx + 4.5, by + 2.5));

            Press(map, Tool.Pan);
            // Map units per pixel, taken from the width; the pan checks use the same scale for y.
            double perPixel = e.Width / TestProgram.Ui(() => map.ClientSize.Width);
            // Dragging the picture 30 pixels right and 10 up moves the view's centre 30 pixels'
            // worth left and 10 down in map units, because screen y grows downward.
            Drag(map, new Point(100, 100), new Point(130, 90));
            Envelope panned = TestProgram.Ui(() => map.GetExtent());
            Assert.Equal(e.XCenter - 30 * perPixel, panned.XCenter, 6);
            Assert.Equal(e.YCenter - 10 * perPixel, panned.YCenter, 6);

            Press(map, Tool.FullExtent);
            Envelope full = TestProgram.Ui(() => map.GetFullExtent());
            e = TestProgram.Ui(() => map.GetExtent());
            Assert.Equal(full.XCenter, e.XCenter, 6);
            // Only the x centre is compared. The view may be wider or taller than the full extent
            // on one axis, as the map keeps its own proportions.
            Assert.True(e.Width >= full.Width && e.Height >= full.Height);

            TestProgram.Ui(() => map.SetExtent(start));
            Press(map, Tool.Select);
            // With the select tool, a box around both the sign at (1,1) and the marking near
            // (-2,-2) picks more than one record, which opens the group list instead of one
            // record.
            Drag(map, At(map, bx - 4, by - 4), At(map, bx + 4, by + 4));
            Assert.IsType<GroupListView>(TestProgram.View);
        }

        [Fact]
        public void MapOpenedForARecordCentresOnItLinesAtHalfAgainTheirSizePointsAtHalfTheFullExtent()
        {
            int sign = Sign(bx, by);
            int line = Marking(bx - 6, by - 2, 0, bx + 6, by + 2, 0);
            TestProgram.Show("Mobile/Map?RsetName=_Markings&Oid=" + line);
            Map map = TestProgram.Ui(() => ((MapView)TestProgram.View).GetMapControl());
            Envelope e = TestProgram.Ui(() => map.GetExtent());
            Assert.Equal(bx, e.XCenter, 6);
            Assert.Equal(by, e.YCenter, 6);
            // The line's bounds are 12 by 4, and half again gives 18 by 6, centred on its midpoint
            // (bx, by). One side matches exactly and the other may be larger, so the view keeps
            // the map's proportions.
            Assert.True(Math.Abs(e.Width - 18) < 1e-6 || Math.Abs(e.Height - 6) < 1e-6);
            Assert.True(e.Width >= 18 - 1e-6 && e.Height >= 6 - 1e-6);

            TestProgram.Show("Mobile/Map?RsetName=_Signs&Oid=" + sign);
            Envelope full = TestProgram.Ui(() => map.GetFullExtent());
            e = TestProgram.Ui(() => map.GetExtent());
            Assert.Equal(bx, e.XCenter, 6);
            // A sign has no size, so its view is half the full extent on one side, centred on the
            // sign.
            Assert.True(Math.Abs(e.Width - full.Width / 2) < 1e-6 || Math.Abs(e.Height - full.Height / 2) < 1e-6);

            // A line of one vertex: the view keeps its size and moves to centre on it.
            Sign(bx - 30, by - 30);
            Sign(bx + 30, by + 30);
            int dot = Marking(bx + 3, by + 1, 0);
            // The view is set to 20 by 20 before the one-vertex line opens, so its kept size
            // starts from a known view.
            TestProgram.Ui(() => map.SetExtent(new Envelope(new Coordinate(bx - 10, by - 10), new Coordinate(bx + 10, by + 10))));
            TestProgram.Show("Mobile/Map?RsetName=_Markings&Oid=" + dot);
            e = TestProgram.Ui(() => map.GetExtent());
            Assert.Equal(bx + 3, e.XCenter, 6);
            Assert.Equal(by + 1, e.YCenter, 6);
        }

        [Fact]
        public void GroupListShowsAMixedSelectionByLayerOneSectionOpenAtATimeAndARowOpensItsRecord()
        {
            int s1 = Sign(bx, by), s2 = Sign(bx + 1, by), zone = Zone(bx, by, bx + 1, by, bx, by + 1);
            // The selection is built by hand, as the map would hand it over. The zone's ring is
            // empty, since the list reads only the oid and the record's row.
            PointFeatureClass signs = new PointFeatureClass("Signs", "_Signs", "Signs");
            signs.AddFeature(new PointFeature(s1, false, bx, by));
            signs.AddFeature(new PointFeature(s2, false, bx + 1, by));
            PolygonFeatureClass zones = new PolygonFeatureClass("Zones", "_Zones", "Zones");
            zones.AddFeature(new PolygonFeature(zone, false, new List<LinearPoints>()));
            // Zones are passed before signs, yet the list shows Signs first.
            TestProgram.Show("Mobile/GroupList?", new List<FeatureClass> { zones, signs });

            GroupListControl list = TestProgram.Ui(() => TestProgram.Find<GroupListControl>("listControl"));
            List<SectionItem> sections = (List<SectionItem>)typeof(GroupListControl).GetField("model", Hidden).GetValue(list);
            Assert.Equal(new[] { "Signs", "Zones" }, sections.Select(s => s.Text));
            // Both sides are sorted, because only the set of IDs in the section is checked, not
            // the order of its rows.
            Assert.Equal(new[] { "MAP" + s1, "MAP" + s2 }.OrderBy(id => id), sections[0].Rows.Cast<MapRowItem>().Select(r => r.Columns[0]).OrderBy(id => id));
            Assert.Equal(new[] { "Z" + zone }, sections[1].Rows.Cast<MapRowItem>().Select(r => r.Columns[0]));
            // The first section starts open with its rows visible, and the other starts closed
            // with its rows hidden.
            Assert.True(sections[0].IsExpanded && sections[0].Rows.All(r => r.Visible));
            Assert.False(sections[1].IsExpanded || sections[1].Rows.Any(r => r.Visible));

            // The taps assume 20-pixel lines. At first the lines are the Signs header (0), two
            // sign rows (1, 2) and the Zones header (3), so y = 3 * 20 + 5 hits the Zones header.
            Action<int> tap = y => TestProgram.Ui(() => typeof(Control).GetMethod("OnMouseUp", Hidden).Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, y, 0) }));
            tap(3 * 20 + 5);
            Assert.True(sections[1].IsExpanded);
            Assert.False(sections[0].IsExpanded || sections[0].Rows.Any(r => r.Visible));
            // Opening Zones closes Signs, which leaves the Signs header at 0, the Zones header at
            // 1 and the zone row at 2, so y = 2 * 20 + 5 opens the zone.
            tap(2 * 20 + 5);
            Assert.Equal("Edit Zones Z" + zone, TestProgram.Presenter.ScreenName);
        }

        /// <summary>The value shown beside a caption of the GPS screen ("" when hidden).</summary>
        private static string Shown(string caption)
        {
            return TestProgram.Ui(delegate
            {
                List<Label> labels = TestProgram.View.Controls.OfType<Label>().ToList();
                Label name = labels.First(l => l.Text == caption);
                // The value is the first label in Controls order on the caption's row and to its
                // right. When the caption is hidden, "" is returned without looking for a value.
                // First throws when no label has the caption.
                return name.Visible ? labels.First(l => l.Top == name.Top && l.Left > name.Left).Text : "";
            });
        }

        [Fact]
        public void GpsScreenShowsTheFixInLatLongOrProjectedAndSelectHandsItToTheRecordBeingEdited()
        {
            List<object[]> selected = new List<object[]>();
            // Records every argument except accuracy, in the order x, y, date, correction,
            // receiver type, HDOP, PDOP.
            XYSelected handler = (x, y, accuracy, date, correction, receiverType, hdop, pdop) => selected.Add(new object[] { x, y, date, correction, receiverType, hdop, pdop });
            ISubscriberService subscriber = TestProgram.Services.GetService<ISubscriberService>();
            Action select = () => TestProgram.Ui(delegate
            {
                ImageButton button = TestProgram.View.Controls.OfType<ImageButton>().First(b => b.Text == "Select");
                typeof(Control).GetMethod("OnClick", Hidden).Invoke(button, new object[] { EventArgs.Empty });
            });
            // The handler and the three transform settings are undone in the finally block, so
            // later tests see neither this list nor the projected mode.
            subscriber.XYSelected += handler;
            string[] settings = { "CoordTransIsLatLon", "CoordTransZone", "CoordTransUnits" };
            string[] saved = settings.Select(s => Settings.GetSetting(s)).ToArray();
            try
            {
                TestProgram.Show("Mobile/GPS?");
                // With fix type "Unknown", Select shows a message and hands on no position.
                receiver.Send(44.9778, -93.2646, "Unknown");
                select();
                Assert.Contains("Unable to get position.", TestProgram.Messages.Shown);
                Assert.Empty(selected);

                receiver.Send(44.9778, -93.2646, "3D");
                // In lat/long mode the X caption is hidden, so Shown returns "". The expected
                // numbers use the current culture's ToString, as the screen's text is compared
                // with them.
                Assert.Equal(new[] { "GPS", "3D", "9", "7", "1.1", "2.0", (44.9778).ToString(), (-93.2646).ToString(), "" },
                    new[] { "Fix Quality:", "Fix Type:", "Satellites in View:", "Sats in Solution:", "HDOP:", "PDOP:", "Latitude:", "Longitude:", "X:" }.Select(Shown));
                select();
                // x is the longitude and y the latitude, the fix type arrives as the correction,
                // and the screen closes after Select.
                Assert.Equal(new object[] { -93.2646, 44.9778, "05/14/2024 15:30:00", "3D", "Test receiver", "1.1", "2.0" }, selected.Single());
                Assert.IsNotType<GPSView>(TestProgram.View);

                // UTM zone 15 in metres.
                Settings.SetSetting("CoordTransIsLatLon", "0");
                Settings.SetSetting("CoordTransZone", "15");
                Settings.SetSetting("CoordTransUnits", "0");
                ICoordinateTransformService transform = TestProgram.Services.GetService<ICoordinateTransformService>();
                // ResetSettings makes the transform service read the changed settings, and the
                // expected x and y come from the same transform; Transform replaces the longitude
                // and latitude in place with projected values.
                transform.ResetSettings();
                double ux = -93.2646, uy = 44.9778;
                transform.Transform(ref ux, ref uy);
                // The screen is shown anew after the settings change, and only then given a fix.
                TestProgram.Show("Mobile/GPS?");
                receiver.Send(44.9778, -93.2646, "3D");
                Assert.Equal(ux + " m", Shown("X:"));
                Assert.Equal(uy + " m", Shown("Y:"));
                // A fix without satellites or DOPs shows them empty, not the last fix's.
                receiver.Send(44.9778, -93.2646, "3D", false);
                Assert.Equal(new[] { "", "", "", "" }, new[] { "Satellites in View:", "Sats in Solution:", "HDOP:", "PDOP:" }.Select(Shown));
                select();
                // Select hands on the projected values, not the latitude and longitude.
                Assert.Equal(new[] { ux, uy }, selected.Last().Take(2).Cast<double>());
            }
            finally
            {
                subscriber.XYSelected -= handler;
                for (int i = 0; i < settings.Length; i++)
                {
                    Settings.SetSetting(settings[i], saved[i]);
                }
                // Reset again so the transform service reads the restored settings too.
                TestProgram.Services.GetService<ICoordinateTransformService>().ResetSettings();
            }
        }

        [Fact]
        public void LocatorFollowsAFixThatLeavesTheMiddleOfTheViewAndShowsNoSignalWithoutAFix()
        {
            Map map = OpenMap(bx - 10, by - 10, bx + 10, by + 10);
            Sign(bx, by);
            Sign(bx + 10, by + 10);
            MapToolBar toolBar = ToolBar(map);
            IImageService images = TestProgram.Services.GetService<IImageService>();
            Press(map, Tool.Locator);
            // One press on the locator button puts the toolbar in location mode.
            Assert.True(toolBar.IsLocationMode());
            try
            {
                Envelope before = TestProgram.Ui(() => map.GetExtent());
                // The map y goes in the latitude place and the map x in the longitude place. A fix
                // 1 unit from the centre of a 20-unit view lies in its middle, so the view stays
                // put.
                receiver.Send(by + 1, bx + 1, "3D");
                Assert.Equal(before.XCenter, TestProgram.Ui(() => map.GetExtent()).XCenter, 6);
                Assert.Same(images.LocatorOnBtn, toolBar.LocatorBitmap);
                // A fix at (9,9), near the view's corner, moves the view to centre on it.
                receiver.Send(by + 9, bx + 9, "3D");
                Envelope after = TestProgram.Ui(() => map.GetExtent());
                Assert.Equal(bx + 9, after.XCenter, 6);
                Assert.Equal(by + 9, after.YCenter, 6);
                // A fix of type "Unknown" switches the locator button to its no-signal image.
                receiver.Send(by + 9, bx + 9, "Unknown");
                Assert.Same(images.LocatorOnNoSignal, toolBar.LocatorBitmap);
            }
            finally
            {
                Press(map, Tool.Locator);
            }
        }

        [Fact]
        public void PolygonsHoldPointsByTheEvenOddRuleAndASegmentMustMeetTheBoxNotJustItsBounds()
        {
            // A U: arms at x 0..2 and 4..6, joined along y 0..2.
            List<LinearPoints> u = new List<LinearPoints>();
            // The vertices trace the U anticlockwise from (0,0), down into the notch at (4,2) to
            // (2,2), and up the left arm.
            double[] v = { 0, 0, 6, 0, 6, 6, 4, 6, 4, 2, 2, 2, 2, 6, 0, 6 };
            for (int i = 0; i < v.Length; i += 2)
            {
                u.Add(new LinearPoints(v[i], v[i + 1], false));
            }
            // Inside the left arm and the base it is true; in the notch at (3,5) and right of the
            // U at (7,1) it is false.
            Assert.True(PolygonFeatureClass.IsPointInPolygon(u, 1, 5));
            Assert.True(PolygonFeatureClass.IsPointInPolygon(u, 3, 1));
            Assert.False(PolygonFeatureClass.IsPointInPolygon(u, 3, 5));
            Assert.False(PolygonFeatureClass.IsPointInPolygon(u, 7, 1));

            // A box in the notch meets none of the U's edges; one over an inner edge does.
            PolygonFeatureClass zones = new PolygonFeatureClass("Zones", "_Zones", "Zones");
            zones.AddFeature(new PolygonFeature(1, false, u));
            // The box x 2.5–3.5 lies between the inner edges at x = 2 and x = 4, holds no vertex
            // and is not inside the U, so nothing is found. Moving it to 1.5–2.5 puts the edge x =
            // 2 across it.
            Assert.Empty(Hits(zones, 2.5, 3, 3.5, 5));
            Assert.Equal(new[] { 1 }, Hits(zones, 1.5, 3, 2.5, 5));

            // The segment's bounds overlap the box 0..2 but the segment passes beside its corner.
            Envelope box = new Envelope(new Coordinate(0, 0), new Coordinate(2, 2));
            LineSegment beside = new LineSegment(new Coordinate(1.5, 3), new Coordinate(3, 1.5));
            Assert.True(PolygonFeatureClass.LineSegmentEntersEnvelope(beside, box));
            // A vertical segment at x = 3 lies wholly right of the box's x range 0–2.
            Assert.False(PolygonFeatureClass.LineSegmentEntersEnvelope(new LineSegment(new Coordinate(3, -1), new Coordinate(3, 5)), box));
            LinearFeatureClass lines = new LinearFeatureClass("Markings", "_Markings", "Markings");
            lines.AddFeature(new LinearFeature(1, false, new List<LinearPoints> { new LinearPoints(1.5, 3, false), new LinearPoints(3, 1.5, false) }));
            lines.AddFeature(new LinearFeature(2, false, new List<LinearPoints> { new LinearPoints(-1, 1, false), new LinearPoints(3, 1, false) }));
            // Feature 1 runs along x + y = 4.5, past the box corner (2,2) where x + y = 4. Feature
            // 2 crosses the box along y = 1 with both ends outside it, and only feature 2 is
            // found.
            Assert.Equal(new[] { 2 }, Hits(lines, 0, 0, 2, 2));
        }
    }
}
