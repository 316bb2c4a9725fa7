/*
 * A text box that completes typed input from a pluggable list and pairs with an image button that
 * opens a full lookup screen. A key press restarts a 3-second timer. When the timer fires, or
 * focus leaves while it is still pending, ProcessText asks the list to complete the text and shows
 * the match state on the button image. A button click subscribes to the subscriber service's
 * filter events, then navigates to a lookup screen. The chosen value comes back through
 * FilterSelected. After SetRegenerate, insert and update events for the matching table rebuild the
 * list through reflection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;

namespace QuateRio.Mobile.Core
{
	public class AutoCompleteTextbox : MobileTextbox
	{
		/// <summary>
		/// Set only by Attach. SetBuddyFound dereferences both this and imageService, so Attach
		/// must run before typing, SetInitialValue or UpdateBuddyImage reach it.
		/// </summary>
		ImageButton buddy;
		IImageService imageService;

		public event EventHandler EntrySelectedFromLookupScreen;

        private string lookupType = "";

		IAutoCompleteList autoCompleteList;
		FilterSelected filterSelectedHandler;
		FilterCancelled filterCancelledHandler;
		/// <summary>
		/// A Windows Forms timer, so Tick runs on the UI thread. It serves as a debounce:
		/// completion runs 3000 ms after the last key press.
		/// </summary>
		Timer timer;

        Type regenerateType;
        /// <summary>
        /// The text as of the last ProcessText run. It lets repeated calls skip the lookup while
        /// the text is unchanged, and lets OnKeyDown tell whether an edit invalidated the match.
        /// </summary>
        string oldValue = "";

        string namespaceName = string.Empty;

        public AutoCompleteTextbox()
        {

            CreateTimer();
        }

		public AutoCompleteTextbox(IAutoCompleteList autoCompleteList, string namespaceName)
		{
			this.autoCompleteList = autoCompleteList;
            this.namespaceName = namespaceName;
            CreateTimer();
		}
		/// <summary>
		/// Both constructors call this. The null guard keeps a second call from creating another
		/// timer or attaching LostFocus twice.
		/// </summary>
		void CreateTimer()
		{
			if (timer != null)
				return;

			timer = new Timer();

			timer.Interval = 3000;
			timer.Tick += new EventHandler(OnClockTick);
			timer.Enabled = false;
			LostFocus += new EventHandler(OnLostFocus);
		}
		void StartTimer()
		{
			timer.Enabled = true;
		}
		void StopTimer()
		{
			timer.Enabled = false;
		}
		protected void OnClockTick(object sender, EventArgs e)
		{
			StopTimer();
			ProcessText();
		}

		/// <summary>
		/// Subscribed only by Attach. Stopping and then starting the timer restarts the full
		/// interval, so steady typing keeps postponing completion.
		/// </summary>
		void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (Text.CompareTo(oldValue)!=0)
                SetBuddyFound(false);
			StopTimer();
			StartTimer();
		}
		void OnLostFocus(object sender, EventArgs e)
		{
			// Only a pending timer means there is unprocessed text; otherwise the text was already
			// completed or never edited.
			if (timer.Enabled)
			{
				StopTimer();
				ProcessText();
				// Mono validates (and so writes the binding) before LostFocus, so the completed
				// text is written here too.
				if (DataBindings.Count > 0)
					DataBindings[0].WriteValue();
			}
		}

		void SetBuddyFound(bool isFound)
		{
			if (isFound)
				buddy.Image = imageService.SearchMatch;
			else
				buddy.Image = imageService.Search;
		}

        public string LookupType
        {
            get {return lookupType;}
        }

        public void SetupLookup(IAutoCompleteList autoCompleteList, string namespaceName, string lookupType)
        {
            this.autoCompleteList = autoCompleteList;
            this.namespaceName = namespaceName;
            this.lookupType = lookupType;

        }

        public void SetRegenerate(Type regenerateType)
        {
            this.regenerateType = regenerateType;

            MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterInsert, new EventHandler(AfterSave));
            MobileApp.GetServiceMgr().GetService<IEventChannel>().Subscribe(MobileEventType.AfterUpdate, new EventHandler(AfterSave));
    
        }

        /// <summary>
        /// Does nothing unless SetRegenerate ran first. Clearing autoCompleteList makes ProcessText
        /// return early from then on, until SetupLookup or the constructor list is replaced.
        /// </summary>
        public void StopRegenerate()
        {
            if (regenerateType == null)
                return;

            MobileApp.GetServiceMgr().GetService<IEventChannel>().Unsubscribe(MobileEventType.AfterInsert, new EventHandler(AfterSave));
            MobileApp.GetServiceMgr().GetService<IEventChannel>().Unsubscribe(MobileEventType.AfterUpdate, new EventHandler(AfterSave));
            autoCompleteList = null;
        }

		public void Attach(ImageButton buddy)
		{
			this.buddy = buddy;
			imageService = MobileApp.GetServiceMgr().GetService<IImageService>();
			SetBuddyFound(false);
			filterSelectedHandler = new FilterSelected(this.FilterSelected);
			filterCancelledHandler = new FilterCancelled(this.FilterCancelled);
			KeyDown += new KeyEventHandler(OnKeyDown);
			buddy.Click += new EventHandler(BtnClick);
		}
        public void Attach(ImageButton buddy, string lookupType)
        {
            this.buddy = buddy;
            this.lookupType = lookupType;
            imageService = MobileApp.GetServiceMgr().GetService<IImageService>();
            SetBuddyFound(false);
            filterSelectedHandler = new FilterSelected(this.FilterSelected);
            filterCancelledHandler = new FilterCancelled(this.FilterCancelled);
            KeyDown += new KeyEventHandler(OnKeyDown);
            buddy.Click += new EventHandler(BtnClick);
        }
        
        /// <summary>
        /// Without a lookup type there is no class to search, so no events are subscribed. The
        /// filter handlers are attached before navigating so the lookup screen's result reaches
        /// FilterSelected or FilterCancelled.
        /// </summary>
        void BtnClick(object sender, EventArgs e)
		{
            if (string.IsNullOrEmpty(lookupType))
                return;

            string cname = string.Empty;

            MobileApp.GetServiceMgr().GetService<ISubscriberService>().FilterSelected += filterSelectedHandler;
           	MobileApp.GetServiceMgr().GetService<ISubscriberService>().FilterCancelled += filterCancelledHandler;

            if (lookupType.CompareTo("cgMUTCDCodes") == 0)
            {
                cname = lookupType;
                // The "cg" prefix is removed for the classname parameter, e.g. "cgMUTCDCodes"
                // becomes "MUTCDCodes". A bare "cg" is left as is because of the length check.
                if (cname.StartsWith("cg"))
                    if (cname.Length > 2)
                        cname = cname.Substring(2);

                MobileApp.GetServiceMgr().GetService<INavigationService>().ShowScreen(string.Format("Mobile/LookupSearchWithAttach?filter={0}&classname={1}&namespace={2}",
                    Text, cname, namespaceName));                  
            }
            else
            {
                cname = lookupType;
                if (cname.StartsWith("cg"))
                    if (cname.Length > 2)
                        cname = cname.Substring(2);

                MobileApp.GetServiceMgr().GetService<INavigationService>().ShowScreen(string.Format("Mobile/LookupSearch?filter={0}&classname={1}&namespace={2}",
                    Text, cname, namespaceName));
            }

		}

		/// <summary>
		/// Unsubscribes first so one lookup delivers one result. It then sets the text, raises
		/// EntrySelectedFromLookupScreen with null args, and writes the first binding at once
		/// rather than waiting for validation. UpdateBuddyImage then reruns completion on the new
		/// text.
		/// </summary>
		void FilterSelected(string filter)
		{
			MobileApp.GetServiceMgr().GetService<ISubscriberService>().FilterSelected -= filterSelectedHandler;
			MobileApp.GetServiceMgr().GetService<ISubscriberService>().FilterCancelled -= filterCancelledHandler;

			Text = filter;
			Select(0,0);
			Focus();

			if (EntrySelectedFromLookupScreen != null)
				EntrySelectedFromLookupScreen(this, null);

            if (DataBindings.Count > 0)
                this.DataBindings[0].WriteValue();

            UpdateBuddyImage();
		}

		void FilterCancelled()
		{
			MobileApp.GetServiceMgr().GetService<ISubscriberService>().FilterSelected -= filterSelectedHandler;
			MobileApp.GetServiceMgr().GetService<ISubscriberService>().FilterCancelled -= filterCancelledHandler;
		}

		/// <summary>
		/// Empty text skips the list and counts as no match. oldValue is updated whether or not a
		/// match was found.
		/// </summary>
		void ProcessText()
		{
			if (autoCompleteList == null)
				return;

            if (Text.CompareTo(oldValue) == 0)
                return;

            Cursor.Current = Cursors.WaitCursor;
			string txt = Text;
			bool valid = false;
			if (txt != null && txt != "")
				valid = autoCompleteList.AutoComplete(ref txt);

			if (valid)
			{
				Select(Text.Length,0);

				// If the list extended the text, the added part is selected so further typing
				// replaces it. For example, "Mai" completed to "Main St" gives len 3 and selects 4
				// characters, " St".
				if (String.Compare(Text, txt)!=0)
				{
					int len = Text.Length;
					Text = txt;
					Select(len, Text.Length - len);
				}
				SetBuddyFound(true);
			}
			else
			{
				SetBuddyFound(false);
			}
			Cursor.Current = Cursors.Default;
            oldValue = Text;
		}

		public void UpdateBuddyImage()
		{
            if (Text == null || Text.Length == 0)
            {
                SetBuddyFound(false);
                return;
            }

            ProcessText();
		}
        public void SetInitialValue(string text)
        {
            Text = text;
            ProcessText();
        }
        /// <summary>
        /// The direct cast throws if args is some other type; the null check only catches null
        /// args.
        /// </summary>
        private void AfterSave(object sender, EventArgs args)
        {
            CRUDEventArgs e = (CRUDEventArgs)args;
            if (e == null)
                return;

            if (e.TableName == null || e.TableName.Length == 0)
                return;

            // Underscores are dropped before comparing, so a table "cg_Signs" would match the
            // lookup type "cgSigns".
            string s = e.TableName.Replace("_", "");

            if (s == lookupType)
            {
                Regenerate();
            }

        }
        // regenerate using reflection
        private void Regenerate()
        {
            try
            {
                MethodInfo myMethod = regenerateType.GetMethod("GetList");
                ParameterInfo[] myParams = myMethod.GetParameters();
                // GetList is invoked as a static method, with one empty-string argument if it
                // declares any parameter. Any exception is swallowed, leaving the previous list in
                // place.
                if (myParams.GetLength(0) > 0) // has namespace param
                {
                    object[] objectParams = { "" };
                    autoCompleteList = (IAutoCompleteList)myMethod.Invoke(null, objectParams); // static method so null
                    
                }
                else
                {

                    autoCompleteList = (IAutoCompleteList)myMethod.Invoke(null, null); // static method so null
                }
            }
            catch (Exception)
            {

            }
        }

	}
}
