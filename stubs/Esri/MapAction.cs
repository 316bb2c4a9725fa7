// Stand-in for ESRI ArcGIS Mobile MapAction: a small replacement written from the callers in src/.
// The Map hands its mouse events to its current action.
using System;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile.MapActions
{
    public class MapAction : Component
    {
        // Set by the map when the action is added to its MapActions or made current.
        public Map Map { get; internal set; }

        protected virtual void OnActiveChanged(bool active)
        {
        }

        protected virtual void OnMapDoubleClick(EventArgs e)
        {
        }

        protected virtual void OnMapMouseDown(MapMouseEventArgs e)
        {
        }

        protected virtual void OnMapMouseMove(MapMouseEventArgs e)
        {
        }

        protected virtual void OnMapMouseUp(MapMouseEventArgs e)
        {
        }

        internal void SetActive(bool active) { OnActiveChanged(active); }
        internal void MouseDown(MapMouseEventArgs e) { OnMapMouseDown(e); }
        internal void MouseMove(MapMouseEventArgs e) { OnMapMouseMove(e); }
        internal void MouseUp(MapMouseEventArgs e) { OnMapMouseUp(e); }
        internal void DoubleClick(EventArgs e) { OnMapDoubleClick(e); }
    }
}
