namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Static holder for the service registry and main form, shared by the whole app.
    /// </summary>
    public class MobileApp
    {
        private static IServiceMgr serviceMgr;
        private static bool isHiRes;
        private static MainForm appWnd;

        /// <summary>
        /// Creates the registry the first time it is asked for; this check is not locked against
        /// two threads calling at once.
        /// </summary>
        public static IServiceMgr GetServiceMgr()
        {
            if (serviceMgr == null)
            {
                serviceMgr = new ServiceMgr();
            }
            return serviceMgr;
        }

        public static bool IsScreenHiRes()
        {
            return isHiRes;
        }

        public static void SetScreenType(bool hiRes)
        {
            isHiRes = hiRes;
        }

        public static void SetMainWnd(MainForm wnd)
        {
            appWnd = wnd;
        }       

        /// <summary>
        /// Falls back to 240x320 until the main form is set.
        /// </summary>
        public static int GetScreenWidth()
        {
            if (appWnd != null)
            {
                return appWnd.Width;
            }
            return 240;
        }

        public static int GetScreenHeight()
        {
            if (appWnd != null)
            {
                return appWnd.Height;
            }
            return 320;
        }



        /// <summary>
        /// Throws if called before SetMainWnd, because there is no null check here.
        /// </summary>
        public static bool UseSIP()
        {
            return appWnd.UseSIP();            
        }
    }
}
