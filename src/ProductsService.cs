using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// One MobileBusinessObject per loaded module file; every public IModule class in it is
    /// created and loaded. The recordset lists are built afresh from the modules on each call.
    /// </summary>
    public class ProductsService : IProductsService
    {
        /// <summary>
        /// Set by Exit (the restart that a module update asks for, before any data was downloaded),
        /// read and cleared by the next LoadProducts.
        /// </summary>
        private const string ResumeSyncSetting = "ResumeSyncAfterRestart";

        private readonly List<MobileBusinessObject> products = new List<MobileBusinessObject>();
        private readonly List<IModule> modules = new List<IModule>();
        private EventHandler exitHandler;

        public ProductsService()
        {
            // Assembly.Load("QuateRio.Mobile.<Page>.Business") elsewhere must find the loaded
            // module, whose file name differs in case.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveProduct;
        }

        /// <summary>
        /// Loads every system\bin\QuateRio.Mobile.*.Business.dll (any case) not loaded yet. True
        /// when the last run ended in Exit for a module update, so the interrupted sync has to run
        /// again to download the data.
        /// </summary>
        public bool LoadProducts()
        {
            ServiceMgr serviceMgr = (ServiceMgr)MobileApp.GetServiceMgr();
            NavigationService navigationService = serviceMgr.GetService<INavigationService>() as NavigationService;
            ImageService imageService = serviceMgr.GetService<IImageService>() as ImageService;

            List<IModule> loaded = new List<IModule>();
            string[] files = Directory.Exists(DirectoryService.BinDir) ? Directory.GetFiles(DirectoryService.BinDir) : new string[0];
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file).ToLower();
                if (!name.StartsWith("quaterio.mobile.") || !name.EndsWith(".business.dll"))
                    continue;
                MobileBusinessObject product = null;
                try
                {
                    Assembly assembly = Assembly.LoadFrom(file);
                    string page = StringUtils.GetRSetUIDFromNamespace(assembly.GetName().Name);
                    if (IsProductLoaded(page))
                        continue;
                    // Known before its modules load, so that their Load can reach its classes.
                    product = new MobileBusinessObject(page, assembly, assembly.GetTypes());
                    products.Add(product);
                    foreach (Type type in product.Businesstypes)
                    {
                        if (typeof(IModule).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                        {
                            IModule module = (IModule)Activator.CreateInstance(type);
                            module.Load(serviceMgr, navigationService, imageService);
                            loaded.Add(module);
                        }
                    }
                }
                catch (Exception e)
                {
                    products.Remove(product);
                    Exception cause = (e is TargetInvocationException && e.InnerException != null) ? e.InnerException : e;
                    MessageBox.Show("Unable to load the product module " + Path.GetFileName(file) + ". " + cause.Message, "Quaterio");
                }
            }
            modules.AddRange(loaded);
            foreach (IModule module in loaded)
                module.FinishLoad();

            if (!Settings.GetBoolSetting(ResumeSyncSetting))
                return false;
            Settings.SetSetting(ResumeSyncSetting, "");
            return true;
        }

        public void UnloadProducts()
        {
            foreach (IModule module in modules)
                module.Unload();
            modules.Clear();
            products.Clear();
        }

        /// <summary>
        /// The page name is the P of the module's name QuateRio.Mobile.P.Business, or its ModuleName.
        /// </summary>
        public bool IsProductLoaded(string pageName)
        {
            foreach (MobileBusinessObject product in products)
            {
                if (string.Compare(product.Name, pageName, true) == 0)
                    return true;
            }
            foreach (IModule module in modules)
            {
                if (string.Compare(module.ModuleName, pageName, true) == 0)
                    return true;
            }
            return false;
        }

        public void GetSyncPackets(List<SyncPacket> syncPackets)
        {
            foreach (IModule module in modules)
                module.GetSyncPackets(syncPackets);
        }

        /// <summary>
        /// Every public Recordset class of the modules that can be created without arguments, by
        /// its type: ReferenceTable (custom lookups), RsetLookupTable and EditableRsetLookupTable
        /// (rset lookups, downloaded apart from their packet), RatesTable.
        /// </summary>
        public void GetSpecialTablesInBusinessAssembly(List<Recordset> customLookups, List<Recordset> rsetLookups, List<Recordset> ratesRsets)
        {
            foreach (MobileBusinessObject product in products)
            {
                foreach (Type type in product.Businesstypes)
                {
                    if (!type.IsSubclassOf(typeof(Recordset)) || type.IsAbstract || !type.IsPublic || type.GetConstructor(Type.EmptyTypes) == null)
                        continue;
                    Recordset rset = (Recordset)Activator.CreateInstance(type);
                    switch (rset.GetRecordsetType())
                    {
                        case RecordsetType.ReferenceTable:
                            customLookups.Add(rset);
                            break;
                        case RecordsetType.RsetLookupTable:
                        case RecordsetType.EditableRsetLookupTable:
                            rsetLookups.Add(rset);
                            break;
                        case RecordsetType.RatesTable:
                            ratesRsets.Add(rset);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The tables to create: the editable recordsets and the special tables, one per table name.
        /// </summary>
        public List<Recordset> GetAllRecordsets()
        {
            List<Recordset> all = new List<Recordset>();
            foreach (Recordset rset in GetAllEditableRecordsets())
                AddOnce(all, rset);
            List<Recordset> special = new List<Recordset>();
            GetSpecialTablesInBusinessAssembly(special, special, special);
            foreach (Recordset rset in special)
                AddOnce(all, rset);
            return all;
        }

        /// <summary>
        /// Every recordset of every sync packet, in packet order (a table shared by two packets
        /// appears twice; the sync merges those), plus the editable rset lookups that no packet holds.
        /// </summary>
        public List<Recordset> GetAllEditableRecordsets()
        {
            List<SyncPacket> packets = new List<SyncPacket>();
            GetSyncPackets(packets);
            List<Recordset> editable = new List<Recordset>();
            foreach (SyncPacket packet in packets)
                editable.AddRange(packet.Recordsets);

            List<Recordset> rsetLookups = new List<Recordset>();
            GetSpecialTablesInBusinessAssembly(new List<Recordset>(), rsetLookups, new List<Recordset>());
            foreach (Recordset rset in rsetLookups)
            {
                if (rset.GetRecordsetType() == RecordsetType.EditableRsetLookupTable)
                    AddOnce(editable, rset);
            }
            return editable;
        }

        /// <summary>
        /// One layer per table (the map finds a layer by its table name): a recordset whose fields
        /// hold _x and _y is a point layer; otherwise a &lt;table&gt;_cgPCoordinates table makes it a
        /// polygon layer and a &lt;table&gt;_cgCoordinates table a line layer. Coordinate tables
        /// themselves are no layers.
        /// </summary>
        public void GetSpatialRecordsets(List<Recordset> pointRsets, List<Recordset> linearRsets, List<Recordset> polyRsets)
        {
            List<Recordset> all = GetAllRecordsets();
            List<Recordset> candidates = new List<Recordset>();
            foreach (Recordset rset in GetAllEditableRecordsets())
                AddOnce(candidates, rset);

            foreach (Recordset rset in candidates)
            {
                string name = rset.GetRsetName();
                if (MetaData.IsCoordinatesRecordSet(name))
                    continue;
                if (HasField(rset, "_x") && HasField(rset, "_y"))
                    pointRsets.Add(rset);
                else if (Find(all, name + "_cgPCoordinates") != null)
                    polyRsets.Add(rset);
                else if (Find(all, name + "_cgCoordinates") != null)
                    linearRsets.Add(rset);
            }
        }

        /// <summary>
        /// Clears the modules' cached lists and the auto-complete lists built from them.
        /// </summary>
        public void ClearLists()
        {
            foreach (IModule module in modules)
                module.ClearLists();
            IAutoCompleteManager autoComplete = MobileApp.GetServiceMgr().GetService<IAutoCompleteManager>();
            if (autoComplete != null)
                autoComplete.Reset();
        }

        /// <summary>
        /// A class of the loaded modules by simple name, any case; null if none.
        /// </summary>
        public Type FindType(string className)
        {
            foreach (MobileBusinessObject product in products)
            {
                Type type = product.FindType(className);
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>
        /// The first public static or instance method of that name; null if the class or method is
        /// not found.
        /// </summary>
        public MethodInfo FindMethod(string className, string methodName)
        {
            Type type = FindType(className);
            if (type == null)
                return null;
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy))
            {
                if (method.Name == methodName)
                    return method;
            }
            return null;
        }

        public void SetExitHandler(EventHandler exitEvent)
        {
            exitHandler = exitEvent;
        }

        /// <summary>
        /// Ends the program so that the start installs the downloaded modules; the next start
        /// resumes the sync (see LoadProducts).
        /// </summary>
        public void Exit()
        {
            Settings.SetBoolSetting(ResumeSyncSetting, true);
            if (exitHandler != null)
                exitHandler(this, EventArgs.Empty);
            else
                Application.Exit();
        }

        private Assembly ResolveProduct(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            foreach (MobileBusinessObject product in products)
            {
                if (string.Compare(product.Businessassembly.GetName().Name, name, true) == 0)
                    return product.Businessassembly;
            }
            return null;
        }

        private static void AddOnce(List<Recordset> list, Recordset rset)
        {
            if (Find(list, rset.GetRsetName()) == null)
                list.Add(rset);
        }

        private static Recordset Find(List<Recordset> list, string rsetName)
        {
            return list.Find(delegate(Recordset r) { return string.Compare(r.GetRsetName(), rsetName, true) == 0; });
        }

        private static bool HasField(Recordset rset, string fieldName)
        {
            foreach (FieldDefinition field in rset.GetFields())
            {
                if (string.Compare(field.CGFieldUID, fieldName, true) == 0)
                    return true;
            }
            return false;
        }
    }
}
