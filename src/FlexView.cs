using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.Design;

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// A flexible view which is used to dynamically produce a control surface based on stored
	/// view configuration data.
	/// </summary>
	public class FlexView : System.Windows.Forms.UserControl
	{
		public event BtnClickedEventHandler BtnClicked;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary> 
		/// A structure of controls which require and produce carry over data.
		/// </summary>
		protected List<CarryOverControl> carryOverCtrls = new List<CarryOverControl>();
		/// <summary> 
		/// A structure of controls which provide auto complete suggestions.
		/// </summary>
		protected List<AutoCompleteTextbox> autoCompleteCtrls = new List<AutoCompleteTextbox>();
		/// <summary> 
		/// A service to store and retrieve data to be carried over from record to record.
		/// </summary>
		private ICarryoverService carryoverService;
		/// <summary> 
		/// Stores a reference to one tab control (to be used for standard forms) .
		/// </summary>
		private TabControl tabCtrl;
		private Panel panelCtrl;

		/// <summary>
		/// Stores a structure of controls which are of a datagird type and require special functionality
		/// during save and delete operations.
		/// </summary>
		protected List<ChildListviewPresenter> childGrids;
		/// <summary>
		/// Stores a structure of bindings for all the controls in the flex view.
		/// </summary>
		protected List<MobileBinding> bindings;

		public FlexView()
		{
		}

		/// <summary>
		/// Load a flex view from the stored control definitions of a recordset.
		/// </summary>
		/// <param name="recordset">The recordset to load the view's controls for.</param>
		public void LoadFlexView(object model, string recordset, bool wantCarryOvers, bool linked, IServiceMgr serviceMgr)
		{
			// The carry-over service is needed later by StoreCarryOvers, so it is saved here.
			carryoverService = serviceMgr.GetService<ICarryoverService>();

			try
			{
				List<FlexControl> list = FlexViewManager.GetControls(recordset);

				FlexViewCtrlFactory factory = new FlexViewCtrlFactory();

				// The control lists from the factory replace the field defaults. The lists for
				// child grids and bindings stay null until this method has run.
				SuspendLayout();
				factory.CreateControls(model, carryoverService, wantCarryOvers, linked, new EventHandler(ButtonClicked), Controls, list, serviceMgr);
				childGrids = factory.GetChildGrids();
				bindings = factory.GetBindings();
				carryOverCtrls = factory.GetCarryOverCtrls();
				autoCompleteCtrls = factory.GetAutoCompleteCtrls();

				// The first TabControl found wins. A Panel is searched for only when there is no
				// tab control, and only one of the two is kept for focus handling.
				tabCtrl = (TabControl)FindControl(Controls, "TabControl", "");
				if (tabCtrl != null)
				{
					tabCtrl.SelectedIndexChanged += new EventHandler(SelectedTabIndexChanged);
				}
				else
					panelCtrl = (Panel)FindControl(Controls, "Panel", "");
			}
			finally
			{
				// ResumeLayout is inside finally, so layout is resumed even if creating the
				// controls throws.
				ResumeLayout();
			}
		}

		/// <summary>
		/// For any button clicked in the taskbar of the flex view, fire this global
		/// event so the application can handle this.
		/// </summary>
		private void ButtonClicked(object sender, EventArgs e)
		{
			ImageButton btn = (ImageButton)sender;
			if (BtnClicked != null)
				BtnClicked(btn.Name);
		}

		/// <summary>
		/// Store any carry overs.  Used when saving a view.
		/// </summary>
		public void StoreCarryOvers()
		{
			foreach (CarryOverControl carryOverCtrl in carryOverCtrls)
			{
				// A check box stores its state as "1" or "0". Every other buddy control stores its
				// Text. The key is the binding class name joined to the binding name.
				if (carryOverCtrl.Buddy is CheckBox)
					carryoverService.SaveEntry(carryOverCtrl.BindingClass + carryOverCtrl.Binding, carryOverCtrl.Pushed, ((CheckBox)carryOverCtrl.Buddy).Checked ? "1" : "0");
				else
					carryoverService.SaveEntry(carryOverCtrl.BindingClass + carryOverCtrl.Binding, carryOverCtrl.Pushed, carryOverCtrl.Buddy.Text);
			}
		}

		/// <summary>
		/// Prevent background regeneration by threads in the auto complete control.
		/// </summary>
		public void StopAutoCompleteRegenerates()
		{
			foreach (AutoCompleteTextbox tb in autoCompleteCtrls)
				tb.StopRegenerate();
		}
		#region Focus events
		/// <summary>
		/// Focus a control placed on a flex view.
		/// </summary>
		private void SelectedTabIndexChanged(object sender, EventArgs e)
		{
			SetInitialFocus();
		}

		/// <summary>
		/// Focus the first control in the control collection.  This is determined by tab index.
		/// </summary>
		/// <param name="ctrls">The collection of controls to focus.</param>
		private void SetFocusToFirstControl(Control.ControlCollection ctrls)
		{
			// The control with the lowest TabIndex among the TabStop controls is chosen. If two
			// have the same index, the one earlier in the collection wins. Nested containers are
			// not searched.
			Control firstCtrl = null;
			foreach (Control ctrl in ctrls)
			{
				if (ctrl.TabStop)
				{
					if (firstCtrl == null)
						firstCtrl = ctrl;
					else if (ctrl.TabIndex < firstCtrl.TabIndex)
						firstCtrl = ctrl;
				}
			}
			if (firstCtrl != null)
				firstCtrl.Focus();
		}

		/// <summary>
		/// Called from the outside to ensure the first control on a flex view is given focus.
		/// </summary>
		public void SetInitialFocus()
		{
			// The focus follows the selected tab. The container is focused first, then its first
			// control.
			if (tabCtrl != null && tabCtrl.TabPages.Count > 0)
			{
				tabCtrl.TabPages[tabCtrl.SelectedIndex].Focus();
				this.SetFocusToFirstControl(tabCtrl.TabPages[tabCtrl.SelectedIndex].Controls);
			}
			else if (panelCtrl != null)
			{
				panelCtrl.Focus();
				this.SetFocusToFirstControl(panelCtrl.Controls);
			}
			else
			{
				this.SetFocusToFirstControl(this.Controls);
			}
		}
		#endregion

		public void ResetBinding(string property)
		{
			// Only the first binding with a matching model property is re-read. This throws if
			// LoadFlexView has not run, because bindings is still null.
			foreach (MobileBinding binding in bindings)
			{
				if (binding.ModelProperty == property)
				{
					binding.Binding.ReadValue();
					break;
				}
			}
		}

		/// <summary>
		/// Setup a standard button.  This works off the assumption that primative controls have a name
		/// which matches the standard names.
		/// </summary>
		/// <param name="name">The name of the primative standard button.</param>
		/// <param name="normalImage">The normal image for the button.</param>
		/// <param name="disabledImage">The disabled image for the button.</param>
		/// <returns>The control to decorate with appropriate event handlers after processing.</returns>
		protected ImageButton SetupStandardButton(string name, Bitmap normalImage, Bitmap disabledImage)
		{
			ImageButton ctrl = (ImageButton)FindControl(Controls, "ImageButton", name);
			if (ctrl != null)
			{
				ctrl.Image = normalImage;
				ctrl.DisabledImage = disabledImage;
			}
			else
				ctrl = new ImageButton();
			return ctrl;
		}

		#region Control Access Methods
		/// <summary>
		/// Find a direct normal control which matches a name.
		/// </summary>
		/// <param name="name">The name of the control.</param>
		/// <returns>The control or null</returns>
		public Control FindControl(Control.ControlCollection ctrls, string ctrlType, string name)
		{
			return FindControl(ctrls, ctrlType, name, true);
		}

		/// <summary>
		/// Find a control in the flex view which matches the name and control type.
		/// </summary>
		/// <param name="ctrlType">The control type.</param>
		/// <param name="name">The name of the control witin the flex view.</param>
		/// <returns>The found control or null.</returns>
		public Control FindControl(Control.ControlCollection ctrls, string ctrlType, string name, bool exactMatch)
		{
			// Only TabControl, TabPage and Panel containers are searched recursively. The type is
			// matched by its short name, without the namespace. The search is depth-first in
			// collection order, and the first match is returned.
			foreach (Control ctrl in ctrls)
			{
				Type t = ctrl.GetType();
				if (t.Name.CompareTo(ctrlType) == 0)
				{
					if (exactMatch)
					{
						if (ctrl.Name.CompareTo(name) == 0)
							return ctrl;
					}
					else
					{
						// If exactMatch is false, the name matches by prefix. An empty name then
						// matches every control of that type.
						if (ctrl.Name.StartsWith(name))
							return ctrl;
					}
				}
				else if (t.Name.CompareTo("TabControl") == 0)
				{
					TabControl tc = (TabControl)ctrl;
					Control ret = FindControl(tc.Controls, ctrlType, name, exactMatch);
					if (ret != null)
						return ret;
				}
				else if (t.Name.CompareTo("TabPage") == 0)
				{
					TabPage tp = (TabPage)ctrl;
					Control ret = FindControl(tp.Controls, ctrlType, name, exactMatch);
					if (ret != null)
						return ret;
				}
				else if (t.Name.CompareTo("Panel") == 0)
				{
					Panel p = (Panel)ctrl;
					Control ret = FindControl(p.Controls, ctrlType, name, exactMatch);
					if (ret != null)
						return ret;
				}
			}
			return null;
		}

		/// <summary>
		/// Find a control in the flex view which matches the name and control type.
		/// </summary>
		/// <param name="ctrlType">The control type.</param>
		/// <param name="name">The name of the control witin the flex view.</param>
		/// <returns>The found control or null.</returns>
		public List<Control> FindControls(Control.ControlCollection ctrls, string ctrlType, string name, bool exactMatch)
		{
			List<Control> foundList = new List<Control>();
			// Same search as FindControl, but it collects every match in depth-first order and
			// returns an empty list when nothing is found.
			foreach (Control ctrl in ctrls)
			{
				Type t = ctrl.GetType();
				if (t.Name.CompareTo(ctrlType) == 0)
				{
					if (exactMatch)
					{
						if (ctrl.Name.CompareTo(name) == 0)
							foundList.Add(ctrl);
					}
					else
					{
						if (ctrl.Name.StartsWith(name))
							foundList.Add(ctrl);
					}
				}
				else if (t.Name.CompareTo("TabControl") == 0)
				{
					TabControl tc = (TabControl)ctrl;
					List<Control> ret = FindControls(tc.Controls, ctrlType, name, exactMatch);
					foundList.AddRange(ret);
				}
				else if (t.Name.CompareTo("TabPage") == 0)
				{
					TabPage tp = (TabPage)ctrl;
					List<Control> ret = FindControls(tp.Controls, ctrlType, name, exactMatch);
					foundList.AddRange(ret);
				}
				else if (t.Name.CompareTo("Panel") == 0)
				{
					Panel p = (Panel)ctrl;
					List<Control> ret = FindControls(p.Controls, ctrlType, name, exactMatch);
					foundList.AddRange(ret);
				}
			}
			return foundList;
		}
		#endregion
	}
}
