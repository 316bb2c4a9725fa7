// Stand-in for ESRI ArcGIS Mobile basemap sources (MobileService cache, SdcMapLayer): a small
// replacement written from the callers in src/. They hold their settings and draw nothing.
using System.ComponentModel;
using System.IO;

namespace ESRI.ArcGIS.Mobile
{
    public abstract class DataSource : Component
    {
    }

    public abstract class MapLayer
    {
    }
}

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public class MobileService : DataSource
    {
        public MobileService(IContainer container)
        {
            container.Add(this);
        }

        public string CacheStoragePath { get; set; }

        public void Open()
        {
            if (!Directory.Exists(CacheStoragePath))
                throw new DirectoryNotFoundException(CacheStoragePath);
        }

        public void Close()
        {
        }
    }
}

namespace ESRI.ArcGIS.Mobile.SdcData
{
    public class SdcMapLayer : MapLayer
    {
        public SdcMapLayer(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException(path);
        }
    }
}
