using QuateRio.Mobile.Core;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuateRio.Mobile
{
    /// <summary>
    /// Class that handles the behavior of the page home form.
    /// </summary>
    public class PageHomeScrnPresenter : PresenterBase, IPresenter
    {        
        #region Data Members
        private IHomeScrn view; // The view that the presenter will control.        
        private IServiceMgr serviceMgr;
        private string pagename;
        private string conceptualName;
        private bool hasEventsInsp;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="view">The user control that is the appearance of the screen.</param>
        /// <param name="uri">The URI that navigated to the screen.</param>
        /// <param name="serviceMgr">The application container that holds the services.</param>
        public PageHomeScrnPresenter(IHomeScrn view, string uri, IServiceMgr serviceMgr)
            : base(uri)
        {
            this.view = view;
            this.serviceMgr = serviceMgr;

            this.view.AddBtnPressed +=new ButtonClickedEventHandler(AddBtnPressed);
            this.view.FindBtnPressed += new ButtonClickedEventHandler(FindBtnPressed);
            this.view.Search1Pressed += new ButtonClickedEventHandler(Search1Pressed);
            this.view.Search2Pressed += new ButtonClickedEventHandler(Search2Pressed);
            this.view.ClearBtnPressed += new ButtonClickedEventHandler(ClearBtnPressed);
            this.view.SelectedEntryChanged += new SelectedIndexChangedHandler(SelectedEntryChanged);

            // Updated the toolbar with the home page navigation and the saerch page navigation.
            GetUriString("pagename", ref pagename);
            // The recordset class is found by name, "<pagename>Recordset", and is used only to get
            // the display name.
            Recordset recordset = (Recordset)serviceMgr.GetService<IReflectionService>().CreateInstance(pagename + "Recordset");
            conceptualName = recordset.GetConceptualName();
            // The toolbar's Home and Search buttons point back to this collection's home and find
            // screens.
            serviceMgr.GetService<IToolbarService>().SetHomeAndSearchScreens("Mobile/PageHome?pagename=" + pagename, "Mobile/Find?pagename=" + pagename);

            // Determine if the given collection has events or inspections.
            hasEventsInsp = serviceMgr.GetService<IReflectionService>().ClassExists(pagename + "Events") || serviceMgr.GetService<IReflectionService>().ClassExists(pagename + "Inspections");

            // Load the proper display information into the form depending on whether we have events and inspections or not.
            InitializeView();

            // Set the screen name used on technical support screen.
            screen = conceptualName + " Home";
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Method to respond to the first filter button being pressed.
        /// </summary>
        private void Search1Pressed()
        {
            // With events or inspections, the first filter opens inspections. Otherwise it opens
            // the collection's plain list.
            if (hasEventsInsp)
            {
                if (serviceMgr.GetService<IReflectionService>().ClassExists(pagename + "Inspections"))
                {
                    serviceMgr.GetService<INavigationService>().ShowScreen("Mobile/SearchList?pagename=" + pagename + "&class=Inspections&screentype=Search");
                }
                else
                {
                    serviceMgr.GetService<IMessageService>().DisplayMessage(pagename + " Inspections are not available", MessageType.Error);
                }
            }
            else
            {
                serviceMgr.GetService<INavigationService>().ShowScreen("Mobile/SearchList?pagename=" + pagename + "&screentype=Search");
            }
        }

        /// <summary>
        /// Method to respond to the second filter button being pressed.
        /// </summary>
        private void Search2Pressed()
        {
            // When the collection has neither events nor inspections, this button does nothing.
            if (hasEventsInsp)
            {
                if (serviceMgr.GetService<IReflectionService>().ClassExists(pagename + "Events"))
                {
                    serviceMgr.GetService<INavigationService>().ShowScreen("Mobile/SearchList?pagename=" + pagename + "&class=Events&screentype=Search");
                }
                else
                {
                    serviceMgr.GetService<IMessageService>().DisplayMessage(pagename + " Events are not available", MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Method to respond to the search button being pressed.  Displays the generic search form.
        /// </summary>
        private void FindBtnPressed()
        {
            serviceMgr.GetService<INavigationService>().ShowScreen("Mobile/Find?pagename=" + pagename);
        }

        /// <summary>
        /// Method to respond to the add button being pressed.  Displays the add page.
        /// </summary>
        private void AddBtnPressed()
        {
            // The wait cursor covers the build of the add screen, which happens inside ShowScreen.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            serviceMgr.GetService<INavigationService>().ShowScreen("Mobile/Child/Add?childname=" + pagename + "&classname=" + pagename);
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Method to respond to the clear button being pressed.  Clears out the record lists.
        /// </summary>
        private void ClearBtnPressed()
        {
            // Clears only this collection's recent list, then redraws the list right away.
            MRUInfoList.ClearList(pagename);
            view.UpdateRecentList(MRUInfoList.GetDisplayList(pagename));
        }

        /// <summary>
        /// Method to respond to the selection of an item on the recent list.  Displays the edit child page
        /// for that particular record.
        /// </summary>
        /// <param name="index">The index of the record in the recent list that was selected.</param>
        private void SelectedEntryChanged(int index)
        {
            MRUInfoList items = MRUInfoList.GetList(pagename);
            // The list can be cleared or changed while the view still shows an index, so
            // out-of-range indexes are ignored.
            if (index > -1 && index < items.Count)
            {
                int oid = items[index].Oid;

                try
                {
                    // A recent entry can point at a record that no longer exists in the local
                    // database. Such entries are ignored, so nothing happens; an error during the
                    // lookup or navigation is shown.
                    if (serviceMgr.GetService<IReflectionService>().Exists(pagename, oid))
                    {
                        serviceMgr.GetService<INavigationService>().ShowScreen("Mobile/Child/Edit?childname=" + pagename + "&classname=" + pagename + "&oid=" + oid.ToString());
                    }
                }
                catch (Exception e)
                {
                    serviceMgr.GetService<IMessageService>().DisplayException(e);
                }
            }
        }

        /// <summary>
        /// Unload the page data.
        /// </summary>
        public override void MakeInactive()
        {
            view.UnloadImages();
        }

        /// <summary>
        /// Reload the page data.
        /// </summary>
        public override void Reload()
        {
            // Images are released in MakeInactive and Unload, so they have to be loaded again
            // here.
            view.LoadImages();

            // MRU may have changed because of edit screen.
            view.UpdateRecentList(MRUInfoList.GetDisplayList(pagename));
        }

        /// <summary>
        /// Unload the page data.
        /// </summary>
        public override void Unload()
        {
            view.UnloadImages();
        }

        /// <summary>
        /// Load the page and set up the display.
        /// </summary>
        public void InitializeView()
        {
            // This block of code will determine if we have events and inspections.  It will adjust the 
            // style and display of the form to right fit the two types of collection home screens.
            if (hasEventsInsp)
            {
                // Set the style of the home screen form to display with inspections, events.
                view.SetHomeScreenType(HomeScreenType.EventsAndInspections);

                // Set the filter button names.
                view.Filter1Text = "Inspections";
                view.Filter2Text = "Events";
            }
            else
            {
                // Set the style of the home screen form to display in a simple list style.
                view.SetHomeScreenType(HomeScreenType.SimpleList);

                view.Filter1Text = conceptualName + " List";
            }

            // Based on the data that is on the form, we will position the buttons appropriately.
            if (hasEventsInsp)
            {
                view.SetAddButton(27, 11, 68, 42);
                view.SetFindButton(145, 11, 68, 42);
                view.SetFilter1Button(0, 63, 240, 22);
                view.SetFilter2Button(0, 85, 240, 22);
                view.SetClearButton(205, 120, 15, 15, 275);
                view.SetMRUListSize(17, 138, 208, 288, 24, 101);
            }
            else
            {
                view.SetAddButton(27, 11, 68, 42);
                view.SetFindButton(145, 11, 68, 42);
                view.SetFilter1Button(0, 64, 240, 22);
                // In the simple list layout the second filter button gets a height of 1, because
                // only one filter is shown.
                view.SetFilter2Button(0, 88, 240, 1);
                view.SetClearButton(207, 97, 15, 15, 287);
                view.SetMRUListSize(17, 115, 208, 288, 46, 123);
            }

            view.UpdateRecentList(MRUInfoList.GetDisplayList(pagename));
        }
        #endregion
    }
}
