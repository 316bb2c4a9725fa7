/*
 * Holds string names for application events as static fields, so publishers and listeners share
 * one spelling; the first five match the event names declared on IDataService.
 */
namespace QuateRio.Mobile.Core
{
	public static class MobileEventType
	{
    public static string AfterInsert = "AfterInsert";
    public static string AfterUpdate = "AfterUpdate";
    public static string AfterDelete = "AfterDelete";
    public static string UnloadMapLayers = "UnloadMapLayers";
    public static string SyncComplete = "SyncComplete";
    public static string AfterMapLoad = "AfterMapLoad";
    public static string MapRefresh = "MapRefresh";
    public static string GPS = "GPS";
  }
}
