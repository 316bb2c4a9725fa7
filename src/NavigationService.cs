using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// Keeps parallel view and presenter stacks; index i in one always matches index i in the
	/// other, and the last entry is the screen on display.
	/// </summary>
	public class NavigationService : INavigationService
	{
		private MainForm mainWnd;
		private object parameter;
		private ArrayList viewStack = new ArrayList();
		private ArrayList presenterStack = new ArrayList();
		/// <summary>
		/// Keyed by the hash code of the screen name, not the name, so two names with the same hash
		/// share one slot.
		/// </summary>
		private Hashtable registeredScreens = new Hashtable();

		private int  topBarHeight;

        /// <summary>
        /// Creates a NavigationService which can be used to navigate between the different Views 
        /// of the application.
        /// </summary>
		public NavigationService(MainForm mainWnd, int adjustedHeight)
		{
			this.mainWnd = mainWnd;
			// The top bar is 36 pixels on a high-resolution screen and 18 otherwise; every pushed
			// view is placed below it.
			if (MobileApp.IsScreenHiRes())
			{
				topBarHeight = 36;
			}
			else
			{
				topBarHeight = 18;
			}
		}
		/// <summary>
		/// Register a screen handler with a particular name.
		/// </summary>
		/// <param name="screenName">the name of the screen to register</param>
		/// <param name="handler">the handler that handles the screen request</param>
		public void AddScreen(string screenName, ScreenHandler handler)
		{
			// Hashtable.Add throws if a name with the same hash is already registered.
			int index = screenName.GetHashCode();
			this.registeredScreens.Add(index, handler);
		}

		/// <summary>
		/// Remove a screen registration from the service.
		/// </summary>
		/// <param name="screenName">the name of the screen to remove the
		/// registration for.</param>
		public void RemoveScreen(string screenName)
		{
			int index = screenName.GetHashCode();
			this.registeredScreens.Remove(index);
		}

        /// <summary>
        /// Navigate back to the most recently visited screen, abide by any restrictions at End Record
        /// </summary>
		public void NavigateBack()
		{
			// The current presenter can veto leaving its screen; Back() bypasses that check.
			if (!CheckIfWeCanNavigatorBackward())
			{
				return;
			}
			Back();			
		}

		/// <summary>
		/// This route is used in conjunction with NavigateBack() and is also
		/// coded inside of the current views in the EndRecordButton_Click functions
		/// in order to avoid the restriction on not allowing to go back when on the Child View and End Record focused.
		/// </summary>
		public void Back()
		{
			
			// With one screen or none there is nothing to return to, so the call does nothing.
			if (viewStack.Count > 1)
			{
				mainWnd.SuspendLayout();

				UserControl closingView = (UserControl)viewStack[viewStack.Count - 1];
				UserControl shownView = (UserControl)viewStack[viewStack.Count - 2];
				IPresenter closingPresenter = (IPresenter)presenterStack[presenterStack.Count - 1];
				IPresenter presenter = (IPresenter)presenterStack[presenterStack.Count - 2];

				// Skip over consecutive Map screens.
				while (closingPresenter.ScreenName.CompareTo("Map") == 0 && presenter.ScreenName.CompareTo("Map") == 0)
				{
					closingPresenter.Unload();
					viewStack.RemoveAt(viewStack.Count - 1);
					presenterStack.RemoveAt(presenterStack.Count - 1);

					closingView = (UserControl)viewStack[viewStack.Count - 1];
					shownView = (UserControl)viewStack[viewStack.Count - 2];
					closingPresenter = (IPresenter)presenterStack[presenterStack.Count - 1];
					presenter = (IPresenter)presenterStack[presenterStack.Count - 2];
				}

				// Add the new one before removing the closing one to retain focus.
				// The SIP will continue to be active if focus is lost
				if (presenter.ScreenName.CompareTo("Help") == 0)
				{
					mainWnd.SetWebBrowerVisible(true);
				}
				else
				{
					mainWnd.Controls.Add(shownView);
				}


				if (closingPresenter.ScreenName.CompareTo("Help") == 0)
				{
					mainWnd.SetWebBrowerVisible(false);
				}
				else
				{
					mainWnd.Controls.Remove(closingView);
				}

				// Home and ESRI screens are drawn without the top bar.
				if (presenter.ScreenName.CompareTo("Mobile/Home") == 0 
					|| presenter.ScreenName.CompareTo("ESRI") == 0)
				{
					mainWnd.ShowTopBar(false);
				}
				else
				{
					mainWnd.ShowTopBar(true);	
				}
				
	
				closingPresenter.Unload();

				mainWnd.EnableSip(false);
				shownView.Size = new Size(mainWnd.Width, mainWnd.GetVisibleHeight());

				// Popped only after the closing presenter is unloaded, so Unload still sees itself
				// on top.
				viewStack.RemoveAt(viewStack.Count - 1);
				presenterStack.RemoveAt(presenterStack.Count - 1);
				mainWnd.ResumeLayout();

				// Reload, not Load: the presenter below was only made inactive when the screen
				// above was pushed.
				presenter.Reload();
				mainWnd.SetScreenName(presenter.ScreenName);
			}

		}

		
		/// <summary>
		/// Adds a screen to the History stack
		/// </summary>
		/// <param name="NewScreen">The specific View associated with the current screen</param>
		public void AddScreen(UserControl NewScreen, IPresenter presenter)
		{
			// Pushes a view: the current view is detached and made inactive, not unloaded, so
			// Back() can later reload it.
			mainWnd.EnableSip(false);
			mainWnd.SuspendLayout();

			if (viewStack.Count > 0)
			{
				IPresenter oldPresenter = (IPresenter)presenterStack[presenterStack.Count - 1];
				if (oldPresenter.ScreenName.CompareTo("Help") == 0)
				{
					mainWnd.SetWebBrowerVisible(false);
				}
				else
				{
					mainWnd.Controls.Remove((UserControl)viewStack[viewStack.Count - 1]);
				}

				oldPresenter.MakeInactive();
			}

			NewScreen.Location = new Point(0, topBarHeight);
			NewScreen.Size = new Size(mainWnd.Width, mainWnd.GetVisibleHeight());
			NewScreen.TabIndex = 1;
			NewScreen.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

			if (presenter.ScreenName.CompareTo("Help") == 0)
			{
				mainWnd.SetWebBrowerVisible(true);
			}
			else
			{
				mainWnd.Controls.Add(NewScreen);
			}
		
			if (presenter.ScreenName.CompareTo("Mobile/Home") == 0
				|| presenter.ScreenName.CompareTo("ESRI") == 0)
			{
				mainWnd.ShowTopBar(false);
			}
			else
			{
				mainWnd.ShowTopBar(true);
			}

			mainWnd.Activate();
			viewStack.Add(NewScreen);
			presenterStack.Add(presenter);

			// History holds at most 11 entries; the oldest above the bottom one is dropped, so
			// index 0 (the first screen pushed) survives. The dropped presenter is unloaded, as
			// Back() unloads a closing one.
			if (viewStack.Count > 11)
			{
				((IPresenter)presenterStack[1]).Unload();
				viewStack.RemoveAt(1);
				presenterStack.RemoveAt(1);
			}
			
			mainWnd.ResumeLayout();
			
			// Load the presenter
			presenter.Load();

			// Set the label on top
			mainWnd.SetScreenName(presenter.ScreenName);

		}

		/// <summary>
		/// With an empty stack every navigation is allowed.
		/// </summary>
		public bool CheckIfWeCanNavigatorForward(string uri)
		{
			if (viewStack.Count > 0)
			{
				IPresenter currentPresenter = (IPresenter)presenterStack[presenterStack.Count - 1];
				return currentPresenter.CanNavigateForward(uri);
			}

			return true;
		}

		private bool CheckIfWeCanNavigatorBackward()
		{
			if (viewStack.Count > 0)
			{
				IPresenter currentPresenter = (IPresenter)presenterStack[presenterStack.Count - 1];
				return currentPresenter.CanNavigateBackward();
			}

			return true;
		}

		public bool CheckIfWeCanSync()
		{
			if (viewStack.Count > 0)
			{
				IPresenter currentPresenter = (IPresenter)presenterStack[presenterStack.Count - 1];
				return currentPresenter.CanSync();
			}

			return true;
		}


		public UserControl GetTopmostUserControl()
		{
			if (viewStack.Count == 0)
				return null;
			else
			{
				return (UserControl)viewStack[viewStack.Count - 1];
			}
		}

		public void ShowSip()
		{
			mainWnd.ShowSip();
		}

		/// <summary>
		/// Returns to the bottom screen, unloading every presenter above it from the top down.
		/// </summary>
		public void ResetScreenStack()
		{
			if (viewStack.Count > 1)
			{
				mainWnd.SuspendLayout();

				UserControl closingView = (UserControl)viewStack[viewStack.Count - 1];
				UserControl shownView = (UserControl)viewStack[0];
				IPresenter closingPresenter = (IPresenter)presenterStack[presenterStack.Count - 1];
				IPresenter presenter = (IPresenter)presenterStack[0];

				// Add the new one before removing the closing one to retain focus.
				// The SIP will continue to be active if focus is lost
				mainWnd.Controls.Add(shownView);

				if (closingPresenter.ScreenName.CompareTo("Help") == 0)
				{
					mainWnd.SetWebBrowerVisible(false);
				}
				else
				{
					mainWnd.Controls.Remove(closingView);
				}

				if (presenter.ScreenName.CompareTo("Mobile/Home") == 0
					|| presenter.ScreenName.CompareTo("ESRI") == 0)
				{
					mainWnd.ShowTopBar(false);
				}
				else
				{
					mainWnd.ShowTopBar(true);	
				}

				mainWnd.EnableSip(false);
				shownView.Size = new Size(mainWnd.Width, mainWnd.GetVisibleHeight());
				
				// Intermediate views were never in the control tree, so only their presenters need
				// unloading.
				while (presenterStack.Count > 1)
				{
					closingPresenter = (IPresenter)presenterStack[presenterStack.Count - 1];
					closingPresenter.Unload();
					viewStack.RemoveAt(viewStack.Count - 1);
					presenterStack.RemoveAt(presenterStack.Count - 1);
				}
				
				mainWnd.ResumeLayout();

				presenter.Reload();
				mainWnd.SetScreenName(presenter.ScreenName);
			}

		
		}



		/// <summary>
		/// Marshals the handler onto the main window's UI thread; Invoke blocks until it has run.
		/// </summary>
		public void UpdateUI(EventHandler handler)
		{
			mainWnd.Invoke(handler);
		}


		public void UpdateUI(EventHandler handler, EventArgs args)
		{
			// The handlers read the args from sender, as .NET passes a single Invoke argument;
			// Mono's Invoke(EventHandler, object[]) throws, so the call is made here.
			mainWnd.Invoke((MethodInvoker)delegate { handler(args, EventArgs.Empty); });
		}

		public object GetParameter()
		{
			return parameter;
		}

		
		/// <summary>
		/// The parameter is visible through GetParameter() only while ShowScreen runs; handlers
		/// must read it synchronously.
		/// </summary>
		public void ShowScreen(string uri, object parameter)
		{
			this.parameter = parameter;
			ShowScreen(uri);
			this.parameter = null;
		}


		/// <summary>
		/// Show a screen that was registered with the service.  This will result in the
		/// handler callback method to be called.  It is the handlers responsibility to 
		/// navigate to the screen.
		/// </summary>
		/// <param name="uri">a uri to show</param>
		public void ShowScreen(string uri)
		{
			// A uri without '?' is ignored, even if its name is registered.
			int index = uri.IndexOf('?');
			if (index < 0)
			{
				return;
			}
			string screenName = uri.Substring(0, index);
			int hashCode = screenName.GetHashCode();
			if (this.registeredScreens.ContainsKey(hashCode))
			{
				ScreenHandler handler = (ScreenHandler)this.registeredScreens[hashCode];
				handler(uri);
			}
			else
			{
				URI u = new URI(uri);
				string operation = u.GetOperation().ToLower();
				if (operation.CompareTo("add") == 0)
				{
					string addUri = string.Format("Mobile/Child/Add?{0}", u.ParamString);
					ShowScreen(addUri);
				}
				else if (operation.CompareTo("edit") == 0)
				{
					string editUri = string.Format("Mobile/Child/Edit?{0}", u.ParamString);
					ShowScreen(editUri);
				}
			}		
		}

		/// <summary>
		/// the uri passed in is the "context sensative help" to go to if we 
		/// are not already in the help view...if we are already in the help view
		/// we will then route to welcome
		/// </summary>
		/// <param name="uri"></param>
		public void ShowHelp(string uri)
		{
			// Assumes at least one screen is on the stack; an empty stack throws here.
			IPresenter currentPresenter = (IPresenter)presenterStack[presenterStack.Count - 1];
			if (currentPresenter.ScreenName.CompareTo("Help") == 0)
			{
				mainWnd.SetWebBrowserURL(new Uri("file://" + DirectoryService.HelpDir + "MobileWelcome.htm"));
			}
			else
			{
				HelpView helpView = new HelpView();
				HelpPresenter helpPresenter = new HelpPresenter(helpView, uri, MobileApp.GetServiceMgr());
				mainWnd.SetWebBrowserURL(new Uri("file://" + DirectoryService.HelpDir + "MobileWelcome.htm"));
				AddScreen(helpView, helpPresenter);
			}
		}
	}



	/// <summary>
	/// A structure that holds information relating to the Image Archive stored on the Device.
	/// </summary>
	public class ImageService : IImageService
	{

		public ImageService()
		{
			// The images are static and shared by every instance, so they are loaded by the first
			// instance only and reused afterwards.
			if (TopBar == null)
			{
				// Initalization! Set up image archive references.
			if (MobileApp.IsScreenHiRes())
			{
				search = LoadImage("searchhres.png");
                searchMatch = LoadImage("searchdonehres.png");
                filterAdd = LoadImage("filteraddhres.png");
                filterRemove = LoadImage("filterremovehres.png");
                andOperand = LoadImage("andoperandhres.png");
                orOperand = LoadImage("oroperandhres.png");
                topBar = LoadImage("topbarhresportrait.png");
                topBarLandscape = LoadImage("topbarhreslandscape.png");
                largeBtn = LoadImage("large btn normalhres.png");
                largeBtnDisabled = LoadImage("large btn disabledhres.png");
                smallBtn = LoadImage("small btn normalhres.png");
                smallBtnDisabled = LoadImage("small btn disabledhres.png");
                gps = LoadImage("gpsinfohres.png");
                go = LoadImage("gohres.png");
                satellite = LoadImage("satellitehres.png");
                mediumBtn = LoadImage("medium btn normalhres.png");
				mediumBtnDisabled = LoadImage("medium btn normalhres.png");
			
			locatorOffBtn		= LoadImage("btn_locate_off_hi.png");
			locatorOnBtn		= LoadImage("btn_locate_on_hi.png");
			locatorOnNoSignal	= LoadImage("btn_locate_none_hi.png");
			selectAssetBtn      = LoadImage("btn_arrow_hi.png");
			selectAssetOnBtn   = LoadImage("btn_arrow_on_hi.png");
			panToolBtn			= LoadImage("btn_hand_hi.png");
			panToolOnBtn		= LoadImage("btn_hand_on_hi.png");
			zoomInBtn			= LoadImage("btn_zoomin_hi.png");
			zoomInOnBtn			= LoadImage("btn_zoomin_on_hi.png");
			zoomOutBtn			= LoadImage("btn_zoomout_hi.png");
			zoomOutOnBtn		= LoadImage("btn_zoomout_on_hi.png");
			fullExtentBtn		= LoadImage("btn_fullzoom_hi.png");
			fullExtentOnBtn		= LoadImage("btn_fullzoom_on_hi.png");
			blackBasePortrait = LoadImage("bg_bar_hi.png");
			blackBaseLandscape = LoadImage("bg_bar_landscape_hi.png");
			locatorGuy = LoadImage("locatorguyhres.png");
			mapTip = LoadImage("mapBubblehires.png");
			}
			else
			{
                search = LoadImage("search.png");
                searchMatch = LoadImage("searchdone.png");
                filterAdd = LoadImage("filteradd.png");
                filterRemove = LoadImage("filterremove.png");
                andOperand = LoadImage("andoperand.png");
                orOperand = LoadImage("oroperand.png");
                topBar = LoadImage("topbarportrait.png");
                topBarLandscape = LoadImage("topbarlandscape.png");
                largeBtn = LoadImage("large btn normal.png");
                largeBtnDisabled = LoadImage("large btn disabled.png");
                smallBtn = LoadImage("small btn normal.png");
                smallBtnDisabled = LoadImage("small btn disabled.png");
                gps = LoadImage("gpsinfo.png");
                go = LoadImage("go.png");
                satellite = LoadImage("satellite.png");
                mediumBtn = LoadImage("medium btn normal.png");
				mediumBtnDisabled = LoadImage("medium btn normal.png");

				locatorOffBtn		= LoadImage("btn_locate_off.png");
				locatorOnBtn		= LoadImage("btn_locate_on.png");
				locatorOnNoSignal	= LoadImage("btn_locate_none.png");
				
				selectAssetBtn = LoadImage("btn_arrow.png");
				selectAssetOnBtn = LoadImage("btn_arrow_on.png");
				
				panToolBtn			= LoadImage("btn_hand.png");
				panToolOnBtn		= LoadImage("btn_hand_on.png");
				
				zoomInBtn			= LoadImage("btn_zoomin.png");
				zoomInOnBtn			= LoadImage("btn_zoomin_on.png");
				
				zoomOutBtn			= LoadImage("btn_zoomout.png");
				zoomOutOnBtn		= LoadImage("btn_zoomout_on.png");
				
				fullExtentBtn		= LoadImage("btn_fullzoom.png");
				fullExtentOnBtn		= LoadImage("btn_fullzoom_on.png");

				blackBasePortrait = LoadImage("bg_bar.png");
				blackBaseLandscape = LoadImage("bg_bar_landscape.png");
				locatorGuy = LoadImage("locatorguy.png");

				mapTip = LoadImage("mapBubblelowres.png");
			}
			}
		}

		/// <summary>
		/// A missing or unreadable file shows a message and returns a blank 20x20 bitmap, so the
		/// calling code never receives null.
		/// </summary>
		private Bitmap LoadImage(string filename)
		{
			filename = DirectoryService.ImagesDir + filename;
			try
			{
				return new Bitmap(filename);
			}
			catch (Exception)
			{
				MessageBox.Show("Unable to load image " + filename, "Quaterio");
				return new Bitmap(20, 20);
			}
		}
		#region Public properites

		public Bitmap Search { get { return search; } }
		public Bitmap SearchMatch { get { return searchMatch; } }
		public Bitmap FilterAdd { get { return filterAdd; } }
		public Bitmap FilterRemove { get { return filterRemove; } }
		public Bitmap AndOperand { get { return andOperand; } }
		public Bitmap OrOperand { get { return orOperand; } }
		public Bitmap TopBar { get { return topBar; } }
		public Bitmap TopBarLandscape { get { return topBarLandscape; } }
		public Bitmap LargeBtn { get { return largeBtn; } }
		public Bitmap LargeBtnDisabled { get { return largeBtnDisabled; } }
		public Bitmap SmallBtn { get { return smallBtn; } }
		public Bitmap SmallBtnDisabled { get { return smallBtnDisabled; } }
		public Bitmap GPS { get { return gps; } }
		public Bitmap Go { get { return go; } }
		public Bitmap Satellite { get { return satellite; } }
		public Bitmap MediumBtn { get { return mediumBtn; } }
		public Bitmap MediumBtnDisabled { get { return mediumBtnDisabled; } }
		public Bitmap LocatorOffBtn { get { return locatorOffBtn; } }
		public Bitmap LocatorOnBtn { get { return locatorOnBtn; } }
		public Bitmap LocatorOnNoSignal { get { return locatorOnNoSignal; } }
		public Bitmap SelectAssetBtn { get { return selectAssetBtn; } }
		public Bitmap SelectAssetOnBtn { get { return selectAssetOnBtn; } }
		public Bitmap PanToolBtn { get { return panToolBtn; } }
		public Bitmap PanToolOnBtn { get { return panToolOnBtn; } }
		public Bitmap ZoomInBtn { get { return zoomInBtn; } }
		public Bitmap ZoomInOnBtn { get { return zoomInOnBtn; } }
		public Bitmap ZoomOutBtn { get { return zoomOutBtn; } }
		public Bitmap ZoomOutOnBtn { get { return zoomOutOnBtn; } }
		public Bitmap FullExtentBtn { get { return fullExtentBtn; } }
		public Bitmap FullExtentOnBtn { get { return fullExtentOnBtn; } }
		public Bitmap BlackBasePortrait { get { return blackBasePortrait; } }
		public Bitmap BlackBaseLandscape { get { return blackBaseLandscape; } }
		public Bitmap LocatorGuy { get { return locatorGuy; } }
		public Bitmap MapTip { get { return mapTip; } }
		#endregion


		#region Variables
		private static Bitmap search;
		private static Bitmap searchMatch;
		private static Bitmap filterAdd;
		private static Bitmap filterRemove;
		private static Bitmap andOperand;
		private static Bitmap orOperand;
		private static Bitmap topBar;
		private static Bitmap topBarLandscape;
		private static Bitmap largeBtn;
		private static Bitmap largeBtnDisabled;
		private static Bitmap smallBtn;
		private static Bitmap smallBtnDisabled;
		private static Bitmap gps;
		private static Bitmap go;
		private static Bitmap satellite;
		private static Bitmap mediumBtn;
		private static Bitmap mediumBtnDisabled;
		private static Bitmap locatorOffBtn;
		private static Bitmap locatorOnBtn;
		private static Bitmap locatorOnNoSignal;
		private static Bitmap selectAssetBtn;
		private static Bitmap selectAssetOnBtn;
		private static Bitmap panToolBtn;
		private static Bitmap panToolOnBtn;
		private static Bitmap zoomInBtn;
		private static Bitmap zoomInOnBtn;
		private static Bitmap zoomOutBtn;
		private static Bitmap zoomOutOnBtn;
		private static Bitmap fullExtentBtn;
		private static Bitmap fullExtentOnBtn;
		private static Bitmap blackBasePortrait;
		private static Bitmap blackBaseLandscape;
		private static Bitmap locatorGuy;
		private static Bitmap mapTip;
		#endregion

	}
}
