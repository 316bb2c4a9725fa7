/*
 * Calls the mobile sync server's SOAP operations through a client proxy built on
 * SoapHttpClientProtocol. Each operation has a blocking method that sends its arguments through
 * Invoke and unpacks the reply. It also has a Begin/End pair that starts the same call with
 * BeginInvoke and later unpacks the same reply from EndInvoke. Every reply arrives as an object
 * array: the return value comes first, when there is one, then each ref or out value in
 * declaration order. Responses read through the overridden GetWebResponse pass through
 * FieldEndResponse, which rewrites field-end character references in the raw body before the XML
 * is parsed. Two download methods then call Restore to turn the private-use character back into
 * char 28.
 */
namespace QuateRio.Mobile.MobileWebService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Data;
    
    
    /// <summary>
    /// The binding name and namespace attach every operation in this class to one SOAP binding. The
    /// namespace is also the one that each request and response wrapper element is written in, so
    /// it has to match the server's. DebuggerStepThrough makes the debugger step over these members
    /// rather than into them.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MobileServiceSoap", Namespace="http://www.quaterio.com/")]
    public class MobileService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Only the endpoint is chosen here; every other protocol setting keeps the base class
        /// default.
        /// </summary>
        public MobileService() {
            // Every instance starts at this local address. A caller that talks to another server
            // assigns Url after construction and before the first call, because each Invoke or
            // BeginInvoke sends to whatever Url holds at that moment.
            this.Url = "http://localhost/QuateRioMobile/MobileService.asmx";
        }

        // Mono's SOAP reader refuses the field ends (char 28, sent as &#x1C;) that .NET's reader
        // takes, so the response is read with a private-use char in their place (FieldEndResponse).
        protected override System.Net.WebResponse GetWebResponse(System.Net.WebRequest request) {
            // The base call sends the request and returns the live response; wrapping it means the
            // SOAP reader takes its body from FieldEndResponse.GetResponseStream. Only this
            // overload is overridden in this class; the overload that also takes an IAsyncResult
            // is left as the base class has it.
            return new FieldEndResponse(base.GetWebResponse(request));
        }
        
		#region StartSync
        /// <summary>
        /// The action URI is sent as the SOAPAction. Wrapped with Literal means the arguments
        /// travel as child elements of one element named after the operation, each element named
        /// after its parameter, so renaming a parameter changes the XML the server receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/StartSync", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int StartSync(string device, string macAddress, ref string returnServing, ref string returnAction) {
            // The string passed to Invoke names the proxy method whose attributes describe the
            // message, so it has to stay equal to this method's name. Both ref values go out with
            // whatever the caller put in them before the call.
            object[] results = this.Invoke("StartSync", new object[] {
                        device,
                        macAddress,
                        returnServing,
                        returnAction});
            // Index 0 holds the int return value, so the two ref values follow at 1 and 2 in
            // declaration order.
            returnServing = ((string)(results[1]));
            returnAction = ((string)(results[2]));
            // Unboxing to int needs the element to really be an int. Any other type throws
            // InvalidCastException here, after both ref arguments have already been overwritten.
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Begin methods carry no attributes of their own: the message shape comes from the
        /// blocking method named in the call. Ref values become plain inputs here because nothing
        /// can be written back until End runs.
        /// </summary>
        public System.IAsyncResult BeginStartSync(string device, string macAddress, string returnServing, string returnAction, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("StartSync", new object[] {
                        device,
                        macAddress,
                        returnServing,
                        returnAction}, callback, asyncState);
        }
        
        /// <summary>
        /// Takes the IAsyncResult returned by BeginStartSync. The values that the blocking form
        /// writes back through ref parameters arrive here as out parameters. A failure of the call,
        /// such as a SOAP fault, is raised from this call rather than from Begin.
        /// </summary>
        public int EndStartSync(System.IAsyncResult asyncResult, out string returnServing, out string returnAction) {
            // EndInvoke waits if the call has not finished yet, then yields the same array layout
            // that Invoke gives StartSync.
            object[] results = this.EndInvoke(asyncResult);
            returnServing = ((string)(results[1]));
            returnAction = ((string)(results[2]));
            return ((int)(results[0]));
        }
		#endregion
        
		#region EndSync
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/EndSync", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void EndSync(string device) {
            // A void operation with no ref values has nothing to unpack, so the result array is
            // dropped. A fault from the server still surfaces as an exception from Invoke.
            this.Invoke("EndSync", new object[] {
                        device});
        }
        
        /// <summary>
        /// Only the device goes into the request. The callback, if given, runs when the reply is
        /// ready, and asyncState travels with the IAsyncResult it receives.
        /// </summary>
        public System.IAsyncResult BeginEndSync(string device, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("EndSync", new object[] {
                        device}, callback, asyncState);
        }
        
        /// <summary>
        /// The result is empty, but this is the call through which a failed EndSync request reports
        /// its exception.
        /// </summary>
        public void EndEndSync(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
		#endregion
        
		#region SetCurrentAction
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/SetCurrentAction", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SetCurrentAction(string device, string newAction) {
            // Sends the device and the new action as two elements and reads nothing back, so
            // success shows only as the absence of an exception.
            this.Invoke("SetCurrentAction", new object[] {
                        device,
                        newAction});
        }
        
        public System.IAsyncResult BeginSetCurrentAction(string device, string newAction, System.AsyncCallback callback, object asyncState) {
            // Both strings are captured as the argument array for the request; the completed call
            // is collected with EndSetCurrentAction.
            return this.BeginInvoke("SetCurrentAction", new object[] {
                        device,
                        newAction}, callback, asyncState);
        }
        
        public void EndSetCurrentAction(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
		#endregion
        
		#region SetDevice
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/SetDevice", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SetDevice(string device, string macAddress) {
            // Both strings are sent in declaration order under their parameter names, and the
            // reply carries no values.
            this.Invoke("SetDevice", new object[] {
                        device,
                        macAddress});
        }
        
        public System.IAsyncResult BeginSetDevice(string device, string macAddress, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetDevice", new object[] {
                        device,
                        macAddress}, callback, asyncState);
        }
        
        public void EndSetDevice(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
		#endregion
        
		#region GetFieldSettings
        /// <summary>
        /// The parameter list mixes plain inputs with ref values. Device, recordset, field and
        /// prevAutoNumber are only sent, while the seven ref values are both sent and overwritten
        /// from the reply.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetFieldSettings", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetFieldSettings(string device, string recordset, string field, ref string prefix, ref string suffix, int prevAutoNumber, ref int nextAutoNumber, ref int autoNumberMethod, ref bool autoEvent, ref bool autoInspection, ref string attachmentDir) {
            // All eleven values go out in declaration order, including the current contents of
            // each ref argument, so the request carries whatever the caller left in them.
            object[] results = this.Invoke("GetFieldSettings", new object[] {
                        device,
                        recordset,
                        field,
                        prefix,
                        suffix,
                        prevAutoNumber,
                        nextAutoNumber,
                        autoNumberMethod,
                        autoEvent,
                        autoInspection,
                        attachmentDir});
            // Because the method is void, no return value sits at index 0 ahead of the ref values:
            // prefix is at 0, suffix at 1, and so on up to attachmentDir at 6. The plain inputs,
            // such as prevAutoNumber, have no slot in the reply.
            prefix = ((string)(results[0]));
            suffix = ((string)(results[1]));
            // The int and bool unboxing casts from here on throw InvalidCastException if a reply
            // element was read as another type. By then prefix and suffix are already overwritten.
            nextAutoNumber = ((int)(results[2]));
            autoNumberMethod = ((int)(results[3]));
            autoEvent = ((bool)(results[4]));
            autoInspection = ((bool)(results[5]));
            attachmentDir = ((string)(results[6]));
        }
        
        /// <summary>
        /// The seven ref values become plain inputs here; what the server sends back for them is
        /// read by EndGetFieldSettings.
        /// </summary>
        public System.IAsyncResult BeginGetFieldSettings(string device, string recordset, string field, string prefix, string suffix, int prevAutoNumber, int nextAutoNumber, int autoNumberMethod, bool autoEvent, bool autoInspection, string attachmentDir, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFieldSettings", new object[] {
                        device,
                        recordset,
                        field,
                        prefix,
                        suffix,
                        prevAutoNumber,
                        nextAutoNumber,
                        autoNumberMethod,
                        autoEvent,
                        autoInspection,
                        attachmentDir}, callback, asyncState);
        }
        
        /// <summary>
        /// Uses the same seven-slot layout as the blocking form, with the values delivered through
        /// out parameters.
        /// </summary>
        public void EndGetFieldSettings(System.IAsyncResult asyncResult, out string prefix, out string suffix, out int nextAutoNumber, out int autoNumberMethod, out bool autoEvent, out bool autoInspection, out string attachmentDir) {
            object[] results = this.EndInvoke(asyncResult);
            prefix = ((string)(results[0]));
            suffix = ((string)(results[1]));
            nextAutoNumber = ((int)(results[2]));
            autoNumberMethod = ((int)(results[3]));
            autoEvent = ((bool)(results[4]));
            autoInspection = ((bool)(results[5]));
            attachmentDir = ((string)(results[6]));
        }
		#endregion
        
		#region GetCoordinateTransformSettings
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetCoordinateTransformSettings", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetCoordinateTransformSettings(string device, ref bool isLatLong, ref int datum, ref int grid, ref string zone, ref int units) {
            // Sends the device plus the current contents of the five ref values; the reply fills
            // all five.
            object[] results = this.Invoke("GetCoordinateTransformSettings", new object[] {
                        device,
                        isLatLong,
                        datum,
                        grid,
                        zone,
                        units});
            // The method is void again, so isLatLong sits at index 0 and units at 4. The indexes
            // follow the declared order of the ref parameters, so reordering those parameters
            // means renumbering these reads too.
            isLatLong = ((bool)(results[0]));
            datum = ((int)(results[1]));
            grid = ((int)(results[2]));
            zone = ((string)(results[3]));
            units = ((int)(results[4]));
        }
        
        /// <summary>
        /// The five ref values are sent as plain inputs; their replies come back through
        /// EndGetCoordinateTransformSettings.
        /// </summary>
        public System.IAsyncResult BeginGetCoordinateTransformSettings(string device, bool isLatLong, int datum, int grid, string zone, int units, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCoordinateTransformSettings", new object[] {
                        device,
                        isLatLong,
                        datum,
                        grid,
                        zone,
                        units}, callback, asyncState);
        }
        
        /// <summary>
        /// Reads the same five slots as the blocking form, index 0 to 4, into out parameters.
        /// </summary>
        public void EndGetCoordinateTransformSettings(System.IAsyncResult asyncResult, out bool isLatLong, out int datum, out int grid, out string zone, out int units) {
            object[] results = this.EndInvoke(asyncResult);
            isLatLong = ((bool)(results[0]));
            datum = ((int)(results[1]));
            grid = ((int)(results[2]));
            zone = ((string)(results[3]));
            units = ((int)(results[4]));
        }
		#endregion
        
		#region GetReferenceData
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetReferenceData", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetReferenceData(string device, System.Data.DataSet ds, ref string lastSync) {
            // The DataSet is serialized into the request by the XML serializer. lastSync goes out
            // with its current value and comes back updated.
            object[] results = this.Invoke("GetReferenceData", new object[] {
                        device,
                        ds,
                        lastSync});
            // lastSync comes from index 1 because the returned DataSet occupies index 0.
            lastSync = ((string)(results[1]));
            // The DataSet returned is the one read from the reply, a separate object from ds. The
            // ds argument itself is only read while the request is written.
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <summary>
        /// The DataSet and lastSync are taken as inputs only; the updated lastSync and the reply's
        /// DataSet are read by EndGetReferenceData.
        /// </summary>
        public System.IAsyncResult BeginGetReferenceData(string device, System.Data.DataSet ds, string lastSync, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetReferenceData", new object[] {
                        device,
                        ds,
                        lastSync}, callback, asyncState);
        }
        
        /// <summary>
        /// Same layout as the blocking form: DataSet at index 0, lastSync at 1.
        /// </summary>
        public System.Data.DataSet EndGetReferenceData(System.IAsyncResult asyncResult, out string lastSync) {
            object[] results = this.EndInvoke(asyncResult);
            lastSync = ((string)(results[1]));
            return ((System.Data.DataSet)(results[0]));
        }
		#endregion
        
		#region LoadReferenceDataIntoCache
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/LoadReferenceDataIntoCache", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int LoadReferenceDataIntoCache(string device, System.Data.DataSet ds, ref string lastSync) {
            // Same request shape as GetReferenceData, but the reply's value at index 0 is an int
            // instead of a DataSet.
            object[] results = this.Invoke("LoadReferenceDataIntoCache", new object[] {
                        device,
                        ds,
                        lastSync});
            // lastSync is written back before the int is unboxed, so the caller's lastSync is
            // already replaced even if that cast throws.
            lastSync = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginLoadReferenceDataIntoCache(string device, System.Data.DataSet ds, string lastSync, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadReferenceDataIntoCache", new object[] {
                        device,
                        ds,
                        lastSync}, callback, asyncState);
        }
        
        /// <summary>
        /// The int at index 0 is returned and lastSync arrives at index 1, as in the blocking form.
        /// </summary>
        public int EndLoadReferenceDataIntoCache(System.IAsyncResult asyncResult, out string lastSync) {
            object[] results = this.EndInvoke(asyncResult);
            lastSync = ((string)(results[1]));
            return ((int)(results[0]));
        }
		#endregion
        
		#region GetReferenceDataFromCache
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetReferenceDataFromCache", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetReferenceDataFromCache(string device, ref int remaining) {
            // remaining is sent with its current value and replaced from the reply. The string
            // array at index 0 is returned as the serializer read it.
            object[] results = this.Invoke("GetReferenceDataFromCache", new object[] {
                        device,
                        remaining});
            remaining = ((int)(results[1]));
            return ((string[])(results[0]));
        }
        
        /// <summary>
        /// remaining is passed by value here; the count the server sends back is read by
        /// EndGetReferenceDataFromCache.
        /// </summary>
        public System.IAsyncResult BeginGetReferenceDataFromCache(string device, int remaining, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetReferenceDataFromCache", new object[] {
                        device,
                        remaining}, callback, asyncState);
        }
        
        public string[] EndGetReferenceDataFromCache(System.IAsyncResult asyncResult, out int remaining) {
            object[] results = this.EndInvoke(asyncResult);
            remaining = ((int)(results[1]));
            return ((string[])(results[0]));
        }
		#endregion
        
		#region GetRatesData
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetRatesData", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetRatesData(string device, System.Data.DataSet ds) {
            // This operation has no ref values, so the reply holds only the DataSet at index 0.
            object[] results = this.Invoke("GetRatesData", new object[] {
                        device,
                        ds});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public System.IAsyncResult BeginGetRatesData(string device, System.Data.DataSet ds, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRatesData", new object[] {
                        device,
                        ds}, callback, asyncState);
        }
        
        public System.Data.DataSet EndGetRatesData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
		#endregion
        
		#region LoadOIDLists
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/LoadOIDLists", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LoadOIDLists(System.Data.DataSet ds, ref string lastSync, ref bool emptyFilter, int dataClassification, string deviceID, string newAction) {
            // Unlike the operations above, the DataSet comes first and the device is passed as
            // deviceID. dataClassification, deviceID and newAction are plain inputs, while
            // lastSync and emptyFilter are sent and read back.
            object[] results = this.Invoke("LoadOIDLists", new object[] {
                        ds,
                        lastSync,
                        emptyFilter,
                        dataClassification,
                        deviceID,
                        newAction});
            // The bool return value holds index 0, so lastSync and emptyFilter come from 1 and 2.
            lastSync = ((string)(results[1]));
            emptyFilter = ((bool)(results[2]));
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginLoadOIDLists(System.Data.DataSet ds, string lastSync, bool emptyFilter, int dataClassification, string deviceID, string newAction, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LoadOIDLists", new object[] {
                        ds,
                        lastSync,
                        emptyFilter,
                        dataClassification,
                        deviceID,
                        newAction}, callback, asyncState);
        }
        
        /// <summary>
        /// Same three-slot layout as LoadOIDLists, with lastSync and emptyFilter delivered through
        /// out parameters.
        /// </summary>
        public bool EndLoadOIDLists(System.IAsyncResult asyncResult, out string lastSync, out bool emptyFilter) {
            object[] results = this.EndInvoke(asyncResult);
            lastSync = ((string)(results[1]));
            emptyFilter = ((bool)(results[2]));
            return ((bool)(results[0]));
        }
		#endregion
        
		#region CompareOIDLists
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/CompareOIDLists", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CompareOIDLists(string tableName, int[] oids, string lastSync, ref int inserts, ref int updates, ref int deletes, string deviceID, string newAction) {
            // The oids array is sent as one element with an int entry per id. The three counters
            // go out with the caller's current values and come back from the server.
            object[] results = this.Invoke("CompareOIDLists", new object[] {
                        tableName,
                        oids,
                        lastSync,
                        inserts,
                        updates,
                        deletes,
                        deviceID,
                        newAction});
            // The method is void, so the counters fill indexes 0 to 2 in the order inserts,
            // updates, deletes.
            inserts = ((int)(results[0]));
            updates = ((int)(results[1]));
            deletes = ((int)(results[2]));
        }
        
        /// <summary>
        /// The counters are plain inputs here; their returned values are read by EndCompareOIDLists
        /// from the same three slots.
        /// </summary>
        public System.IAsyncResult BeginCompareOIDLists(string tableName, int[] oids, string lastSync, int inserts, int updates, int deletes, string deviceID, string newAction, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CompareOIDLists", new object[] {
                        tableName,
                        oids,
                        lastSync,
                        inserts,
                        updates,
                        deletes,
                        deviceID,
                        newAction}, callback, asyncState);
        }
        
        public void EndCompareOIDLists(System.IAsyncResult asyncResult, out int inserts, out int updates, out int deletes) {
            object[] results = this.EndInvoke(asyncResult);
            inserts = ((int)(results[0]));
            updates = ((int)(results[1]));
            deletes = ((int)(results[2]));
        }
		#endregion
        
		#region GetOIDLists
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetOIDLists", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void GetOIDLists(string tableName, ref int inserts, ref int updates, ref int deletes, string deviceID, string newAction) {
            // Carries the same three counters as CompareOIDLists, but sends no id list and no
            // lastSync.
            object[] results = this.Invoke("GetOIDLists", new object[] {
                        tableName,
                        inserts,
                        updates,
                        deletes,
                        deviceID,
                        newAction});
            // As in CompareOIDLists, the void return leaves the counters at indexes 0, 1 and 2.
            inserts = ((int)(results[0]));
            updates = ((int)(results[1]));
            deletes = ((int)(results[2]));
        }
        
        public System.IAsyncResult BeginGetOIDLists(string tableName, int inserts, int updates, int deletes, string deviceID, string newAction, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetOIDLists", new object[] {
                        tableName,
                        inserts,
                        updates,
                        deletes,
                        deviceID,
                        newAction}, callback, asyncState);
        }
        
        public void EndGetOIDLists(System.IAsyncResult asyncResult, out int inserts, out int updates, out int deletes) {
            object[] results = this.EndInvoke(asyncResult);
            inserts = ((int)(results[0]));
            updates = ((int)(results[1]));
            deletes = ((int)(results[2]));
        }
		#endregion
        
		#region DownloadGeoconnectedLinearChanges
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/DownloadGeoconnectedLinearChanges", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] DownloadGeoconnectedLinearChanges(System.Data.DataSet ds, int[] oids, string deviceID, string newAction) {
            // Sends the DataSet, the id list and the device and action strings; the reply is a
            // string array.
            object[] results = this.Invoke("DownloadGeoconnectedLinearChanges", new object[] {
                        ds,
                        oids,
                        deviceID,
                        newAction});
            // The rows were read with each field end as U+E01C, so Restore turns every such
            // character back into char 28 in place. For example, the wire text A&#x1C;B reaches
            // the reader as A&#xE01C;B and leaves here as A, char 28, B.
            return FieldEndResponse.Restore((string[])(results[0]));
        }
        
        /// <summary>
        /// Starts the same request as the blocking download; the callback, if given, runs once the
        /// reply is ready.
        /// </summary>
        public System.IAsyncResult BeginDownloadGeoconnectedLinearChanges(System.Data.DataSet ds, int[] oids, string deviceID, string newAction, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DownloadGeoconnectedLinearChanges", new object[] {
                        ds,
                        oids,
                        deviceID,
                        newAction}, callback, asyncState);
        }
        
        public string[] EndDownloadGeoconnectedLinearChanges(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
		#endregion
        
		#region DownloadChanges
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/DownloadChanges", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] DownloadChanges(System.Data.DataSet ds, string deviceID, string newAction) {
            // Same as the geoconnected download without the id list: the DataSet, device and
            // action go out, and a string array comes back.
            object[] results = this.Invoke("DownloadChanges", new object[] {
                        ds,
                        deviceID,
                        newAction});
            // Each U+E01C is put back to char 28, as in DownloadGeoconnectedLinearChanges; a null
            // array passes through Restore unchanged.
            return FieldEndResponse.Restore((string[])(results[0]));
        }

        public System.IAsyncResult BeginDownloadChanges(System.Data.DataSet ds, string deviceID, string newAction, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DownloadChanges", new object[] {
                        ds,
                        deviceID,
                        newAction}, callback, asyncState);
        }
        
        public string[] EndDownloadChanges(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
		#endregion
        
		#region DownloadOIDsToDelete
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/DownloadOIDsToDelete", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int[] DownloadOIDsToDelete(string deviceID, string newAction) {
            // Only the device and action go out, and the reply is an int array at index 0.
            object[] results = this.Invoke("DownloadOIDsToDelete", new object[] {
                        deviceID,
                        newAction});
            return ((int[])(results[0]));
        }
        
        public System.IAsyncResult BeginDownloadOIDsToDelete(string deviceID, string newAction, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DownloadOIDsToDelete", new object[] {
                        deviceID,
                        newAction}, callback, asyncState);
        }
        
        public int[] EndDownloadOIDsToDelete(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int[])(results[0]));
        }
		#endregion
        
		#region InsertData
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/InsertData", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet InsertData(System.Data.DataSet ds, string deviceID, string newAction) {
            // The DataSet is sent whole, and the reply's DataSet is returned as a new object. A
            // caller that wants the server's version of the rows has to use the return value, not
            // ds.
            object[] results = this.Invoke("InsertData", new object[] {
                        ds,
                        deviceID,
                        newAction});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public System.IAsyncResult BeginInsertData(System.Data.DataSet ds, string deviceID, string newAction, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("InsertData", new object[] {
                        ds,
                        deviceID,
                        newAction}, callback, asyncState);
        }
        
        public System.Data.DataSet EndInsertData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
		#endregion
        
		#region UpdateData
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/UpdateData", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet UpdateData(System.Data.DataSet ds, string deviceID, string newAction) {
            // Has the same shape as InsertData; only the operation name and SOAPAction differ.
            object[] results = this.Invoke("UpdateData", new object[] {
                        ds,
                        deviceID,
                        newAction});
            return ((System.Data.DataSet)(results[0]));
        }
        
        public System.IAsyncResult BeginUpdateData(System.Data.DataSet ds, string deviceID, string newAction, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateData", new object[] {
                        ds,
                        deviceID,
                        newAction}, callback, asyncState);
        }
        
        public System.Data.DataSet EndUpdateData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
		#endregion
        
		#region GetBasemapInfo
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetBasemapInfo", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BaseMapInfo GetBasemapInfo(string device, string prevBaseMapFilename, long prevBaseMapFilesize, string prevBaseMapFileDateTime) {
            // The previous file name, size and date are sent as given. The size is a long, so it
            // can carry values beyond the int range, and the date travels as a string in whatever
            // form the caller built.
            object[] results = this.Invoke("GetBasemapInfo", new object[] {
                        device,
                        prevBaseMapFilename,
                        prevBaseMapFilesize,
                        prevBaseMapFileDateTime});
            // BaseMapInfo is built from the reply by the XML serializer; the cast throws
            // InvalidCastException if index 0 holds another type.
            return ((BaseMapInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginGetBasemapInfo(string device, string prevBaseMapFilename, long prevBaseMapFilesize, string prevBaseMapFileDateTime, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetBasemapInfo", new object[] {
                        device,
                        prevBaseMapFilename,
                        prevBaseMapFilesize,
                        prevBaseMapFileDateTime}, callback, asyncState);
        }
        
        public BaseMapInfo EndGetBasemapInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((BaseMapInfo)(results[0]));
        }
		#endregion
        
		#region GetRSetListToDownLoad
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetRSetListToDownLoad", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetRSetListToDownLoad(string device) {
            // Sends one input and returns the single string reply as read.
            object[] results = this.Invoke("GetRSetListToDownLoad", new object[] {
                        device});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetRSetListToDownLoad(string device, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRSetListToDownLoad", new object[] {
                        device}, callback, asyncState);
        }
        
        public string EndGetRSetListToDownLoad(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
		#endregion

		#region GetModuleVersion
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetModuleVersion", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetModuleVersion(string device, string recordset) {
            // Sends device and recordset, then returns the string at index 0.
            object[] results = this.Invoke("GetModuleVersion", new object[] {
                        device,
						recordset});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetModuleVersion(string device, string recordset, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetModuleVersion", new object[] {
                        device,
						recordset}, callback, asyncState);
        }
        
        public string EndGetModuleVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
		#endregion

		#region GetMobileModule
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetMobileModule", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetMobileModule(string device, string recordset, string coreDLLVersion) {
            // coreDLLVersion is sent as a plain string together with device and recordset.
            object[] results = this.Invoke("GetMobileModule", new object[] {
                        device,
						recordset,
						coreDLLVersion});
            // The decoded bytes are returned as one array, so the whole module is held in memory
            // at once.
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetMobileModule(string device, string recordset, string coreDLLVersion,System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMobileModule", new object[] {
                        device,
						recordset,
						coreDLLVersion}, callback, asyncState);
        }
        
        public byte[] EndGetMobileModule(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
		#endregion
		#region GetXMLFile
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetXMLFile", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetXMLFile(string device, string recordset) {
            // Sends device and recordset; the file comes back as the single value at index 0.
            object[] results = this.Invoke("GetXMLFile", new object[] {
                        device,
						recordset});
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetXMLFile(string device, string recordset, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetXMLFile", new object[] {
                        device,
						recordset}, callback, asyncState);
        }
        
        public byte[] EndGetXMLFile(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
		#endregion

		#region DownloadFile
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/DownloadFile", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		[return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
		public byte[] DownloadFile(string device, string filename) {
			// The filename is sent as a string, and the file comes back as base64 decoded into one
			// byte array held fully in memory.
			object[] results = this.Invoke("DownloadFile", new object[] {
						device,
						filename});
			return ((byte[])(results[0]));
		}
        
		public System.IAsyncResult BeginDownloadFile(string device, string filename, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("DownloadFile", new object[] {
						device,
						filename}, callback, asyncState);
		}
        
		public byte[] EndDownloadFile(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((byte[])(results[0]));
		}
		#endregion
		
		#region TestGetNumberOfRoutes
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/TestGetNumberOfRoutes", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string TestGetNumberOfRoutes() {
            // An operation without parameters still passes an empty array, because Invoke takes
            // the arguments as an array.
            object[] results = this.Invoke("TestGetNumberOfRoutes", new object[0]);
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginTestGetNumberOfRoutes(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("TestGetNumberOfRoutes", new object[0], callback, asyncState);
        }
        
        public string EndTestGetNumberOfRoutes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
		#endregion

		#region GetModuleVersionTest
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetModuleVersionTest", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetModuleVersionTest(string device, string recordset) {
            // Same message shape as GetModuleVersion under a separate operation name and
            // SOAPAction.
            object[] results = this.Invoke("GetModuleVersionTest", new object[] {
                        device,
						recordset});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetModuleVersionTest(string device, string recordset, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetModuleVersionTest", new object[] {
                        device,
						recordset}, callback, asyncState);
        }
        
        public string EndGetModuleVersionTest(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
		#endregion

		#region GetMobileModuleTest
        /// <summary>
        /// Unlike GetMobileModule, this operation has no base64 return attribute, and its reply is
        /// read as a string.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetMobileModuleTest", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetMobileModuleTest(string device, string recordset, string coreDLLVersion) {
            object[] results = this.Invoke("GetMobileModuleTest", new object[] {
                        device,
						recordset,
						coreDLLVersion});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetMobileModuleTest(string device, string recordset, string coreDLLVersion,System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMobileModuleTest", new object[] {
                        device,
						recordset,
						coreDLLVersion}, callback, asyncState);
        }
        
        public string EndGetMobileModuleTest(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
		#endregion
		#region GetRSetListToDownLoadTest
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetRSetListToDownLoadTest", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetRSetListToDownLoadTest(string device) {
            // Same request as GetRSetListToDownLoad under a separate operation name; the reply is
            // one string.
            object[] results = this.Invoke("GetRSetListToDownLoadTest", new object[] {
                        device});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetRSetListToDownLoadTest(string device, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRSetListToDownLoadTest", new object[] {
                        device}, callback, asyncState);
        }
        
        public string EndGetRSetListToDownLoadTest(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
		#endregion
		
		#region CheckAttachments
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/CheckAttachments", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public int[] CheckAttachments(string device, AttachmentInfo[] attachmentsToCheck) {
			// Each AttachmentInfo in the array is written by the XML serializer; the reply is an
			// int array at index 0.
			object[] results = this.Invoke("CheckAttachments", new object[] {
						device,
						attachmentsToCheck});
			return ((int[])(results[0]));
		}
        
		public System.IAsyncResult BeginCheckAttachments(string device, AttachmentInfo[] attachmentsToCheck, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("CheckAttachments", new object[] {
						device,
						attachmentsToCheck}, callback, asyncState);
		}
        
		public int[] EndCheckAttachments(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((int[])(results[0]));
		}
		#endregion
		
		#region DownloadAttachment
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/DownloadAttachment", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		[return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
		public byte[] DownloadAttachment(string device, string attachmentPath, ref string dateOnServer, ref int sizeOnServer) {
			// dateOnServer and sizeOnServer go out with their current values and come back from
			// the server alongside the file bytes.
			object[] results = this.Invoke("DownloadAttachment", new object[] {
						device,
						attachmentPath,
						dateOnServer,
						sizeOnServer});
			// The byte array holds index 0, so the date and size come from 1 and 2. Both are
			// assigned before the bytes are returned.
			dateOnServer = ((string)(results[1]));
			sizeOnServer = ((int)(results[2]));
			return ((byte[])(results[0]));
		}
		
		/// <summary>
		/// The date and size are plain inputs here; the server's values for them are read by
		/// EndDownloadAttachment.
		/// </summary>
		public System.IAsyncResult BeginDownloadAttachment(string device, string attachmentPath, string dateOnServer, int sizeOnServer, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("DownloadAttachment", new object[] {
						device,
						attachmentPath,
						dateOnServer,
						sizeOnServer}, callback, asyncState);
		}
		
		/// <summary>
		/// Same layout as the blocking form: bytes at index 0, date at 1, size at 2.
		/// </summary>
		public byte[] EndDownloadAttachment(System.IAsyncResult asyncResult, out string dateOnServer, out int sizeOnServer) {
			object[] results = this.EndInvoke(asyncResult);
			dateOnServer = ((string)(results[1]));
			sizeOnServer = ((int)(results[2]));
			return ((byte[])(results[0]));
		}
		#endregion
		
		#region UploadAttachment
		/// <summary>
		/// The parameter attribute marks the attachment bytes as base64 in the request.
		/// BeginUploadAttachment has no such attribute and takes its message shape from this
		/// method.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/UploadAttachment", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public void UploadAttachment(string device, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] attachment, string attachmentPath) {
			// Nothing is read back. The whole attachment is encoded into the request body in one
			// piece.
			this.Invoke("UploadAttachment", new object[] {
						device,
						attachment,
						attachmentPath});
		}
		
		public System.IAsyncResult BeginUploadAttachment(string device, byte[] attachment, string attachmentPath, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("UploadAttachment", new object[] {
						device,
						attachment,
						attachmentPath}, callback, asyncState);
		}
		
		public void EndUploadAttachment(System.IAsyncResult asyncResult) {
			this.EndInvoke(asyncResult);
		}
		#endregion

		#region ServerVersion
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/ServerVersion", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ServerVersion() {
            // Takes no arguments and returns the string at index 0.
            object[] results = this.Invoke("ServerVersion", new object[0]);
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginServerVersion(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ServerVersion", new object[0], callback, asyncState);
        }
        
        public string EndServerVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
		#endregion
		#region GetMobileServerSystemCode
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetMobileServerSystemCode", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetMobileServerSystemCode() {
            // Takes no arguments; the reply's single string is returned as read.
            object[] results = this.Invoke("GetMobileServerSystemCode", new object[0]);
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetMobileServerSystemCode(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMobileServerSystemCode", new object[0], callback, asyncState);
        }
        
        public string EndGetMobileServerSystemCode(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
		#endregion
		
		#region ApplyMobileServerLicenseCode
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/ApplyMobileServerLicenseCode", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ApplyMobileServerLicenseCode(string licenseCode) {
            // Sends the license code as a string and returns the bool at index 0.
            object[] results = this.Invoke("ApplyMobileServerLicenseCode", new object[] {
                        licenseCode});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginApplyMobileServerLicenseCode(string licenseCode, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ApplyMobileServerLicenseCode", new object[] {
                        licenseCode}, callback, asyncState);
        }
        
        public bool EndApplyMobileServerLicenseCode(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
		#endregion
		#region GetNumberOfLicensedDevices
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetNumberOfLicensedDevices", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetNumberOfLicensedDevices() {
            // Takes no arguments and unboxes the int at index 0, which throws InvalidCastException
            // for any other type.
            object[] results = this.Invoke("GetNumberOfLicensedDevices", new object[0]);
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginGetNumberOfLicensedDevices(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNumberOfLicensedDevices", new object[0], callback, asyncState);
        }
        
        public int EndGetNumberOfLicensedDevices(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
		#endregion
		#region SetLicenseServerLocation
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/SetLicenseServerLocation", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SetLicenseServerLocation(string serverLocation, int configType) {
            // Both values are sent in declaration order, and nothing is read back.
            this.Invoke("SetLicenseServerLocation", new object[] {
                        serverLocation,
                        configType});
        }
        
        public System.IAsyncResult BeginSetLicenseServerLocation(string serverLocation, int configType, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetLicenseServerLocation", new object[] {
                        serverLocation,
                        configType}, callback, asyncState);
        }
        
        public void EndSetLicenseServerLocation(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
		#endregion
		#region GetLicenseServerLocation
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetLicenseServerLocation", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetLicenseServerLocation() {
            // Takes no arguments and returns the string at index 0.
            object[] results = this.Invoke("GetLicenseServerLocation", new object[0]);
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetLicenseServerLocation(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLicenseServerLocation", new object[0], callback, asyncState);
        }
        
        public string EndGetLicenseServerLocation(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
		#endregion
		#region GetLicenseConfig
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.quaterio.com/GetLicenseConfig", RequestNamespace="http://www.quaterio.com/", ResponseNamespace="http://www.quaterio.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetLicenseConfig() {
            // Takes no arguments and returns the int at index 0.
            object[] results = this.Invoke("GetLicenseConfig", new object[0]);
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginGetLicenseConfig(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLicenseConfig", new object[0], callback, asyncState);
        }
        
        public int EndGetLicenseConfig(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
		#endregion
    }

    /// <summary>
    /// A response whose body has each &amp;#x1C; field end as &amp;#xE01C;, which Mono's reader takes;
    /// Restore puts char 28 back into the strings read.
    /// </summary>
    internal class FieldEndResponse : System.Net.WebResponse {
        /// <summary>
        /// The response returned by the base class. Content type, headers and URI are read from it,
        /// and Close is passed on to it.
        /// </summary>
        private readonly System.Net.WebResponse inner;

        /// <summary>
        /// Stores the response as is; nothing is read from it until GetResponseStream is called.
        /// </summary>
        public FieldEndResponse(System.Net.WebResponse inner) {
            this.inner = inner;
        }

        /// <summary>
        /// Rewrites the array it is given and returns that same array, so every reference to it
        /// sees the change. Every U+E01C in a row becomes char 28, whatever put it there.
        /// </summary>
        public static string[] Restore(string[] rows) {
            // The null test sits in the loop condition, so a null array reaches the return
            // unchanged. Each element still has to be non-null, because Replace is called on it.
            for (int i = 0; rows != null && i < rows.Length; i++) {
                // The char overload of Replace swaps every occurrence in the string, not just the
                // first.
                rows[i] = rows[i].Replace('\uE01C', (char)28);
            }
            return rows;
        }

        /// <summary>
        /// Reads the whole inner body into memory, rewrites it as text and hands back a new stream
        /// over the result.
        /// </summary>
        public override System.IO.Stream GetResponseStream() {
            System.IO.MemoryStream body = new System.IO.MemoryStream();
            // The inner stream is disposed as soon as its bytes are copied, so the returned stream
            // does not depend on it.
            using (System.IO.Stream stream = inner.GetResponseStream()) {
                stream.CopyTo(body);
            }
            // The body is decoded as UTF-8 whatever charset ContentType names, and only the exact
            // spelling &#x1C; is replaced. Each six-character reference becomes the
            // eight-character &#xE01C;, so a 100-byte body with 3 field ends grows to 106 bytes.
            string text = System.Text.Encoding.UTF8.GetString(body.ToArray()).Replace("&#x1C;", "&#xE01C;");
            // The new MemoryStream starts at position 0, so the SOAP reader receives the whole
            // rewritten body.
            return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// The setter drops any value given, so the content type always reports the inner
        /// response's.
        /// </summary>
        public override string ContentType { get { return inner.ContentType; } set { } }
        /// <summary>
        /// Reporting -1 marks the length as unknown, because the rewrite changes the byte count and
        /// the inner response's length would not match the stream.
        /// </summary>
        public override long ContentLength { get { return -1; } set { } }
        /// <summary>
        /// Headers and ResponseUri have no setters and pass straight through to the inner response.
        /// </summary>
        public override System.Net.WebHeaderCollection Headers { get { return inner.Headers; } }
        public override System.Uri ResponseUri { get { return inner.ResponseUri; } }
        /// <summary>
        /// Closes the inner response only; the MemoryStream handed out by GetResponseStream is a
        /// separate object.
        /// </summary>
        public override void Close() { inner.Close(); }
    }
}
