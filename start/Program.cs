// The program's start: installs pending product modules, creates the device database when it is
// missing, builds the main window and every service the core asks for, loads the products and shows
// the Home screen (in the order of the dependencies in src/).
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using QuateRio.Mobile.Core;

namespace QuateRio.Mobile.Start
{
    public static class Program
    {
        /// <summary>
        /// Command line: [--server URL] [track file]. The server address becomes the MobileServer
        /// setting when that is empty; the track file feeds the GPS receiver (default track.nmea).
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            List<string> rest = new List<string>(args);
            string server = null;
            int at = rest.IndexOf("--server");
            if (at >= 0 && at + 1 < rest.Count)
            {
                server = rest[at + 1];
                rest.RemoveRange(at, 2);
            }
            string track = rest.Count > 0 ? Path.GetFullPath(rest[0]) : DirectoryService.BinDir + "track.nmea";
            MainForm form = Start(new MessageService(), track);
            if (!string.IsNullOrEmpty(server) && string.IsNullOrEmpty(Settings.GetSetting("MobileServer")))
            {
                Settings.SetSetting("MobileServer", server);
            }
            Application.Run(form);
            DbaseConnManager.CloseConnection();
        }

        /// <summary>
        /// The screens' registry, where a customer's own screen is added (AddModScreen).
        /// </summary>
        public static CoreScreenManager ScreenManager { get; private set; }

        /// <summary>
        /// Builds the program up to its Home screen: everything Main does before the message loop.
        /// </summary>
        public static MainForm Start(IMessageService messageService, string track)
        {
            // The SQL text holds numbers and dates in the current culture's format, the sync thread's too.
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture;

            InstallPendingModules();
            CreateDatabase();

            MobileApp.SetScreenType(false);
            MainForm form = new MainForm();
            MobileApp.SetMainWnd(form);
            IServiceMgr services = MobileApp.GetServiceMgr();

            NavigationService navigationService = new NavigationService(form, form.GetVisibleHeight());
            services.AddService<INavigationService>(navigationService);
            ImageService imageService = new ImageService();
            services.AddService<IImageService>(imageService);
            TopBar topBar = new TopBar(navigationService, imageService);
            form.Controls.Add(topBar);
            services.AddService<IToolbarService>(topBar);

            // The channel first: the data service, the GPS receiver and the map publish on it.
            services.AddService<IEventChannel>(new EventChannel());
            services.AddService<IMessageService>(messageService);
            services.AddService<IReflectionService>(new ReflectionService());
            IProductsService productsService = new ProductsService();
            services.AddService<IProductsService>(productsService);
            services.AddService<IDataService>(new DataService());
            services.AddService<ISubscriberService>(new SubscriberService());
            services.AddService<ICoordinateTransformService>(new CoordinateTransformService());
            // The GPS receiver, registered after the channel it publishes its fixes on.
            Gps.GpsReceiver gps = new Gps.GpsReceiver(track);
            services.AddService<IGPSService>(gps);
            services.GetService<IEventChannel>().Publish(MobileEventType.GPS, gps, "StateChanged");
            gps.Start();
            services.AddService<ISimpleLookupManager>(new SimpleLookupManager());
            services.AddService<IFindScreenService>(new FindScreenService());
            services.AddService<IAutoCompleteManager>(new AutoCompleteManager());
            services.AddService<ICarryoverService>(new CarryoverService());
            services.AddService<ISpatialEngine>(new SpatialEngine());
            services.AddService<IUpdateService>(new UpdateService(DirectoryService.PendingDir, DirectoryService.BinDir));

            bool resumeSync = productsService.LoadProducts();
            // Tables that already match their recordsets keep their data (the list is trimmed in place).
            DatabaseBuilder.ResetDatabase(new List<Recordset>(productsService.GetAllRecordsets()));
            FlexViewManager.Reset();
            ScreenManager = new CoreScreenManager(navigationService, imageService, services);
            navigationService.ShowScreen("Mobile/Home?");
            if (resumeSync)
            {
                // The last run ended for a module update: the sync goes on once the window exists.
                form.Shown += delegate { navigationService.ShowScreen("Mobile/Sync?skip=true"); };
            }
            return form;
        }

        /// <summary>
        /// Sync leaves updated product modules in system/bin/Pending and asks for a restart: the
        /// pending set replaces the installed modules.
        /// </summary>
        private static void InstallPendingModules()
        {
            string pending = DirectoryService.PendingDir;
            string bin = DirectoryService.BinDir;
            if (!Directory.Exists(pending) || Directory.GetFiles(pending).Length == 0)
            {
                return;
            }
            foreach (string file in Directory.GetFiles(bin))
            {
                if (file.EndsWith(".Business.dll", StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete(file);
                }
            }
            foreach (string file in Directory.GetFiles(pending))
            {
                File.Move(file, bin + Path.GetFileName(file));
            }
        }

        /// <summary>
        /// Creates data/QuateRioMobile.sdf with the fixed tables of schema.sql when it is missing.
        /// </summary>
        private static void CreateDatabase()
        {
            string file = DirectoryService.DataDir + "QuateRioMobile.sdf";
            if (File.Exists(file))
            {
                return;
            }
            Directory.CreateDirectory(DirectoryService.DataDir);
            File.Create(file).Close();
            try
            {
                SqlCeConnection connection = DbaseConnManager.GetConnection();
                string schema = Regex.Replace(File.ReadAllText(DirectoryService.BinDir + "schema.sql"), "--.*", "");
                foreach (string sql in schema.Split(';'))
                {
                    if (sql.Trim().Length > 0)
                    {
                        using (SqlCeCommand command = new SqlCeCommand(sql, connection))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // No half-made database is left for the next start to take as complete.
                DbaseConnManager.CloseConnection();
                File.Delete(file);
                throw;
            }
        }
    }
}
