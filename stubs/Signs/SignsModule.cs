// Sample product module (stand-in for the customer's generated Signs business module), written
// from the core's callers in src/: its IModule, which the core's products service finds and loads.
using System.Collections.Generic;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Signs.Business
{
    /// <summary>
    /// The Signs page: one sync packet (the signs and their child tables) and the lookups its
    /// forms and Find use.
    /// </summary>
    public class SignsModule : IModule
    {
        private string moduleName = "Signs";

        public string ModuleName
        {
            get { return moduleName; }
            set { moduleName = value; }
        }

        public void Load(ServiceMgr serviceMgr, NavigationService navigationService, ImageService imageService)
        {
            ISimpleLookupManager simpleLookups = serviceMgr.GetService<ISimpleLookupManager>();
            simpleLookups.Add("cgRoutes", "Routes", "STREETNAME");
            simpleLookups.Add("cgSignConditions", "Sign Conditions", "CONDITION");

            IAutoCompleteManager autoComplete = serviceMgr.GetService<IAutoCompleteManager>();
            string ns = typeof(SignsModule).Namespace;
            autoComplete.Add(ns, "cgMUTCDCodes", typeof(MUTCDCodesInfoList).GetMethod("ClearList"), typeof(MUTCDCodesInfoList).GetMethod("GetList"));
            autoComplete.Add(ns, "cgSigns", typeof(SignsInfoList).GetMethod("ClearList"), typeof(SignsInfoList).GetMethod("GetAutoCompleteList"));
        }

        public void FinishLoad()
        {
        }

        public void Unload()
        {
        }

        public void ClearLists()
        {
            MUTCDCodesInfoList.ClearList();
            SignsInfoList.ClearList();
        }

        public void GetSyncPackets(List<SyncPacket> syncPackets)
        {
            syncPackets.Add(new SyncPacket(true, new List<Recordset> { new SignsRecordset(), new SignsEventsRecordset(),
                new SignsInspectionsRecordset(), new SignsAttachmentsRecordset(), new SignsCoordinatesRecordset() }));
            // The map's line and polygon layers (Spatial.cs).
            syncPackets.Add(new SyncPacket(false, new List<Recordset> { new MarkingsRecordset(), new MarkingsCoordinatesRecordset() }));
            syncPackets.Add(new SyncPacket(false, new List<Recordset> { new ZonesRecordset(), new ZonesPCoordinatesRecordset() }));
        }
    }
}
