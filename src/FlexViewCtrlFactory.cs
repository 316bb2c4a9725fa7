/*
 * Builds Windows Forms controls from a list of FlexControl descriptions, adds them to a container
 * and binds each one by name to a public property of a model object through reflection.
 * CreateControls is the only public entry point: it stores the model, services and mode flags in
 * fields, then ProcessControls dispatches each description by its ControlType, and tab controls
 * and tab pages recurse back into ProcessControls for their children. Every Create method reads
 * the shared model and flags, and records what it builds in four lists (bindings, child grids,
 * carry-over toggles, auto-complete boxes) that callers read back through the Get methods after
 * CreateControls returns. Lookup fields turn into a plain text box, a combo box or an
 * auto-complete box with extra buttons, depending on the lookup's name, its size and whether it is
 * read-only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    public class FlexViewCtrlFactory
    {
        /// <summary>
        /// Entry-count threshold in the Lookup branch of CreateTextBox: a SimpleLookup with this
        /// many entries or more gets an auto-complete text box instead of a combo box, so 29
        /// entries gives a combo and 30 gives auto-complete.
        /// </summary>
        private int recordsBeforeAutoComplete = 30;
        
        /// <summary>
        /// Presenters for every grid built, filled by CreateGridControl; these lists are never
        /// cleared, so repeated CreateControls calls on one instance keep adding to them.
        /// </summary>
        private List<ChildListviewPresenter> childGrids = new List<ChildListviewPresenter>();
        /// <summary>
        /// Every data binding made for Text or Checked, paired with the property name it targets.
        /// </summary>
        private List<MobileBinding> bindings = new List<MobileBinding>();
        /// <summary>
        /// Carry-over toggles created next to input controls when wantCarryOvers is set.
        /// </summary>
        private List<CarryOverControl> carryOverCtrls = new List<CarryOverControl>();
        /// <summary>
        /// Auto-complete boxes created by CreateAutoCompleteTextBox, including any shared-list
        /// boxes that were made read-only.
        /// </summary>
        private List<AutoCompleteTextbox> autoCompleteCtrls = new List<AutoCompleteTextbox>();

        /// <summary>
        /// Object whose properties all bindings target; it must be set by CreateControls before any
        /// Create method runs, since they all call model.GetType().
        /// </summary>
        private object model;
        /// <summary>
        /// Used only by CreateCarryOverCtrl to load a stored value for a field.
        /// </summary>
        private ICarryoverService carryOverService;
        /// <summary>
        /// Click handler attached to lookup buttons and ordinary buttons; when null those buttons
        /// get no handler.
        /// </summary>
        private EventHandler btnClickedEventHandler;
        /// <summary>
        /// Supplies the auto-complete manager and the products service; CreateAutoCompleteTextBox
        /// throws if it is null.
        /// </summary>
        private IServiceMgr serviceMgr;
        /// <summary>
        /// Set in CreateControls for a Worksheets model without carry-overs and never reset, so it
        /// stays true for any later CreateControls call on the same instance.
        /// </summary>
        private bool forceControlsToBeReadOnly = false;
        /// <summary>
        /// Only read together with LookupRSetType "Shared" to decide whether an auto-complete list
        /// may be shared.
        /// </summary>
        private bool linked = false;
        /// <summary>
        /// When true, most input controls get a carry-over toggle and grids are disabled.
        /// </summary>
        private bool wantCarryOvers = false;

        /// <summary>
        /// Matches any type whose Name contains "Nullable"; a Nullable&lt;int&gt; property has the
        /// type name "Nullable`1", so every Nullable&lt;T&gt; counts.
        /// </summary>
        private bool IsNullable(System.Reflection.PropertyInfo prop)
        {
            if (prop.PropertyType.Name.IndexOf("Nullable") > -1)
                return true;
            return false;
        }
        
        /// <summary>
        /// Parse handler for nullable bindings: an empty or null text becomes null, so clearing the
        /// box stores null in the property instead of failing to parse "" as a number.
        /// </summary>
        private void NullableExtender_Parse(object sender, System.Windows.Forms.ConvertEventArgs e)
        {
            if (e.Value == null || e.Value.ToString().Length == 0)
                e.Value = null;
        }
        
        /// <summary>
        /// Writes a text value into the named model property, converting by property type: strings
        /// as is, booleans true only for "1", Nullable&lt;Int32&gt; and Nullable&lt;Double&gt;
        /// through StringUtils; a missing property or any other type is silently left unchanged.
        /// For example "1" into a bool sets true, and "yes" sets false.
        /// </summary>
        private void UpdateModel(string binding, string value)
        {
            Type infoType = model.GetType();
            System.Reflection.PropertyInfo prop = infoType.GetProperty(binding);
            if (prop != null)
            {
                Type propertyType = prop.PropertyType;
                if (propertyType.FullName.CompareTo("System.String") == 0)
                    prop.SetValue(model, value, null);
                else if (propertyType.FullName.CompareTo("System.Boolean") == 0)
                    prop.SetValue(model, value == "1", null);
                else if (propertyType.FullName.IndexOf("Nullable") > -1 && propertyType.FullName.IndexOf("System.Int32") > -1)
                    prop.SetValue(model, StringUtils.ConvertIntegerDefault(value), null);
                else if (propertyType.FullName.IndexOf("Nullable") > -1 && propertyType.FullName.IndexOf("System.Double") > -1)
                    prop.SetValue(model, StringUtils.ConvertDoubleDefault(value), null);
            }
        }

        /// <summary>
        /// Binds the control's Text to the named property with formatting on and records the
        /// binding; a name with no matching property gets no binding and no error.
        /// </summary>
        private void AttachBinding(Control newCtrl, string binding)
        {
            Type infoType = model.GetType();
            System.Reflection.PropertyInfo prop = infoType.GetProperty(binding);
            if (prop != null)
            {
                System.Windows.Forms.Binding bind = new System.Windows.Forms.Binding("Text", model, binding, true);
                newCtrl.DataBindings.Add(bind);
                bindings.Add(new MobileBinding(binding, bind));
            }
        }

        /// <summary>
        /// Returns the property value as text, or "" when anything fails: a missing property leaves
        /// prop null and a null value makes ToString throw, and both are swallowed by the catch.
        /// </summary>
        private string GetValueFromModel(string binding)
        {
            try
            {
                Type infoType = model.GetType();
                System.Reflection.PropertyInfo prop = infoType.GetProperty(binding);
                object obj = prop.GetValue(model, null);
                return obj.ToString();
            }
            catch (Exception) { }

            return "";
        }

        /// <summary>
        /// Same as AttachBinding but restricted to MobileTextbox, and adds the empty-to-null Parse
        /// handler when the property is nullable.
        /// </summary>
        private void AttachTextBinding(MobileTextbox newTextBox, string binding)
        {
            Type infoType = model.GetType();
            System.Reflection.PropertyInfo prop = infoType.GetProperty(binding);
            if (prop != null)
            {
                System.Windows.Forms.Binding bind = new System.Windows.Forms.Binding("Text", model, binding, true);
                if (IsNullable(prop))
                    bind.Parse += new ConvertEventHandler(NullableExtender_Parse);
                newTextBox.DataBindings.Add(bind);
                bindings.Add(new MobileBinding(binding, bind));
            }
        }

        /// <summary>
        /// Builds a ThruLookupBinding from the Binding path: the next-to-last backslash segment
        /// names the related object and the last one its property. For example "Asset\Owner\Name"
        /// yields relation "Owner" and property "Name". It returns null when there is no LookupRSet
        /// or the path has fewer than two segments.
        /// </summary>
        private ThruLookupBinding AttachThruLookup(FlexControl flexCtrl)
        {
            string rset = flexCtrl.GetAttribute("LookupRSet");
            if (string.IsNullOrEmpty(rset))
                return null;

            string lookupBinding = flexCtrl.GetAttribute("Binding");
            string[] bindingParts = lookupBinding.Split('\\');
            int partsLength = bindingParts.GetLength(0);
            // make sure rel var and child property are there
            if (partsLength < 2)
                return null;

            // The relation segment gets its first letter upper-cased, so "owner" becomes "Owner"
            // and "o" becomes "O"; an empty segment is left as it is.
            if (!String.IsNullOrEmpty(bindingParts[partsLength - 2]))
            {
                if (bindingParts[partsLength - 2].Length == 1)
                {
                    bindingParts[partsLength - 2] = bindingParts[partsLength - 2].ToUpper();
                }
                else
                {
                    bindingParts[partsLength - 2] = bindingParts[partsLength - 2].Substring(0, 1).ToUpper() + bindingParts[partsLength - 2].Substring(1);
                }
            }

            return new ThruLookupBinding(bindingParts[partsLength - 2], model, bindingParts[partsLength - 1], rset);
        }

        /// <summary>
        /// Makes sure the model's current value is one of the combo items, appending it when it is
        /// missing, so the bound Text can show a value that the lookup list lacks; a null value is
        /// skipped. Every item is cast to string, which holds because the Fill methods add only
        /// strings.
        /// </summary>
        private void VerifyValueInCombo(ComboBox combo, string entry)
        {
            if (entry == null)
                return;

            foreach (object obj in combo.Items)
            {
                string item = (string)obj;
                if (item.CompareTo(entry) == 0)
                    return;
            }

            combo.Items.Add(entry);
        }

        /// <summary>
        /// Turns a property of a lookup row into display text: "Unknown" when the type has no such
        /// property, "X" for a true boolean, "" for false or null, otherwise the value's ToString.
        /// </summary>
        private string GetProperty(Type infoType, object instance, string propName)
        {
            System.Reflection.PropertyInfo prop = infoType.GetProperty(propName);
            if (prop == null)
                return "Unknown";

            Object obj = prop.GetValue(instance, null);
            if (obj != null)
            {
                if (prop.PropertyType.FullName.CompareTo("System.Boolean") == 0)
                {
                    // let true values cause an X to show
                    if ((bool)obj)
                        return "X";
                }
                else
                {
                    // otherwise let the value show itself
                    return obj.ToString();
                }
            }

            return "";
        }

        /// <summary>
        /// Fills a combo from a generated lookup list type: a "cg" prefix is dropped and "Lookup"
        /// appended, so "cgColors" looks for "&lt;namespace&gt;.ColorsLookupInfoList" and
        /// "&lt;namespace&gt;.ColorsLookupInfo". The static GetList is called with no arguments,
        /// the result is re-sorted when GetSortedFilteredList exists, and then each row's ID is
        /// added after a blank first item.
        /// </summary>
        private void FillLookupCombo(ComboBox newComboBox, string lookup)
        {
            string filter = "";
            string nameSpace = model.GetType().Namespace;
            string className;  
            if (lookup.StartsWith("cg"))
                className = lookup.Substring(2) + "Lookup";
            else
                className = lookup + "Lookup";

            Type listType = null;
            Object list = null;
            Type infoType = null;

            // The assembly is loaded by the model's namespace, so the lookup types must live in an
            // assembly whose name equals that namespace.
            System.Reflection.Assembly a = System.Reflection.Assembly.Load(nameSpace);
            string infoListType = nameSpace + "." + className + "InfoList";
            listType = a.GetType(infoListType);
            System.Reflection.MethodInfo method = listType.GetMethod("GetList");
            list = method.Invoke(null, null);
            
            // Called on the list instance returned by GetList, with sort property "ID", ascending
            // order, a second "ID" argument and an empty filter.
            System.Reflection.MethodInfo sortMethod = listType.GetMethod("GetSortedFilteredList");
            if (sortMethod != null)
            {
                object[] args = new object[4];
                args[0] = "ID";
                args[1] = ListSortDirection.Ascending;
                args[2] = "ID";
                args[3] = filter;
                list = sortMethod.Invoke(list, args);
            }

            string infoTypeName = nameSpace + "." + className + "Info";
            infoType = a.GetType(infoTypeName);

            IList items = (IList)list;
            // The blank first item lets the user choose no value.
            newComboBox.Items.Add("");

            foreach (object info in items)
            {
                newComboBox.Items.Add(GetProperty(infoType, info, "ID"));
            }
        }

        /// <summary>
        /// Like FillLookupCombo, but the list type is named after the model's own class, so a model
        /// "Signs" uses "&lt;namespace&gt;.SignsInfoList". When GetList takes parameters a single
        /// empty string is passed, which only fits a one-parameter signature.
        /// </summary>
        private void FillSharedLookupCombo(ComboBox newComboBox)
        {
            string filter = "";
            string nameSpace = model.GetType().Namespace;
            string className = model.GetType().Name;

            Type listType = null;
            Object list = null;
            Type infoType = null;

            System.Reflection.Assembly a = System.Reflection.Assembly.Load(nameSpace);
            string infoListType = nameSpace + "." + className + "InfoList";
            listType = a.GetType(infoListType);
            System.Reflection.MethodInfo method = listType.GetMethod("GetList");
            System.Reflection.ParameterInfo[] parameters = method.GetParameters();

            if (parameters.GetLength(0) > 0)
            {
                object[] pArgs = new object[1];
                pArgs[0] = "";
                list = method.Invoke(null, pArgs);
            }
            else
            {
                list = method.Invoke(null, null);
            }

            System.Reflection.MethodInfo sortMethod = listType.GetMethod("GetSortedFilteredList");
            if (sortMethod != null)
            {
                object[] args = new object[4];
                args[0] = "ID";
                args[1] = ListSortDirection.Ascending;
                args[2] = "ID";
                args[3] = filter;
                list = sortMethod.Invoke(list, args);
            }

            string infoTypeName = nameSpace + "." + className + "Info";
            infoType = a.GetType(infoTypeName);

            IList items = (IList)list;
            newComboBox.Items.Add("");

            foreach (object info in items)
            {
                newComboBox.Items.Add(GetProperty(infoType, info, "ID"));
            }
        }

        /// <summary>
        /// Fills a combo from a SimpleLookup, a blank first item followed by each entry as a
        /// string.
        /// </summary>
        private void FillCombo(ComboBox newComboBox, string lookup)
        {
            SimpleLookup items = new SimpleLookup(lookup);
            newComboBox.Items.Add("");

            foreach (string item in items)
            {
                newComboBox.Items.Add(item);
            }
        }

        /// <summary>
        /// A missing IsEnabled attribute means enabled; any value starting with "f" in any case
        /// ("False", "f", "FALSE") disables, and anything else, such as "no", stays enabled.
        /// </summary>
        private bool IsEnabled(FlexControl flexCtrl)
        {
            string enabled = flexCtrl.GetAttribute("IsEnabled");
            if (enabled == null)
                return true;
            enabled = enabled.ToLower();
            if (enabled.StartsWith("f"))
                return false;
            return true;
        }

        /// <summary>
        /// Parses "x, y" Location and "w, h" Size attributes, defaulting to (0,0) and 20x20 when an
        /// attribute is missing or has no comma; non-numeric parts make Convert.ToInt32 throw. On a
        /// hi-res screen everything is doubled, so Location "10, 40" and Size "100,18" become
        /// (20,80) and 200x36.
        /// </summary>
        private void ProcessSizeAndLocation(Control newCtrl, FlexControl flexCtrl)
        {
            string location = flexCtrl.GetAttribute("Location");
            string size = flexCtrl.GetAttribute("Size");

            int x = 0;
            int y = 0;
            int width = 20;
            int height = 20;

            if (location != null)
            {
                int comma = location.IndexOf(",");
                if (comma > -1)
                {
                    string sx = location.Substring(0, comma);
                    string sy = location.Substring(comma + 1);
                    sx = sx.Trim();
                    sy = sy.Trim();

                    x = Convert.ToInt32(sx);
                    y = Convert.ToInt32(sy);
                }
            }
                        
            if (size != null)
            {
                int comma = size.IndexOf(",");
                if (comma > -1)
                {
                    string sx = size.Substring(0, comma);
                    string sy = size.Substring(comma + 1);
                    sx = sx.Trim();
                    sy = sy.Trim();

                    width = Convert.ToInt32(sx);
                    height = Convert.ToInt32(sy);
                }
            }

            if (MobileApp.IsScreenHiRes())
            {
                x *= 2;
                y *= 2;
                width *= 2;
                height *= 2;
            }

            newCtrl.Location = new Point(x, y);
            newCtrl.Size = new Size(width, height);
        }

        /// <summary>
        /// Picks the button artwork from the raw Size width, before any hi-res doubling: under 36
        /// gets the small images, otherwise medium. For example "30,18" is small and "60,20" is
        /// medium. Without a Size or a comma no image is set.
        /// </summary>
        private void SetupButtonImage(ImageButton newButton, FlexControl flexCtrl)
        {
            string size = flexCtrl.GetAttribute("Size");
            if (size == null)
                return;
            int comma = size.IndexOf(",");
            if (comma < 0)
                return;

            IImageService imageService = MobileApp.GetServiceMgr().GetService<IImageService>();
            string width = size.Substring(0, comma);
            if (Convert.ToInt32(width) < 36)
            {
                // set the image of the button to the small image of the service
                // also set the disabled image
                newButton.Image = imageService.SmallBtn;
                newButton.DisabledImage = imageService.SmallBtnDisabled;
            }
            else
            {
                // set the image of the button to the medium image of the service
                // also set the disabled image
                newButton.Image = imageService.MediumBtn;
                newButton.DisabledImage = imageService.MediumBtnDisabled;
            }
        }

        /// <summary>
        /// Can only disable; a control is never re-enabled here.
        /// </summary>
        private void ProcessEnabled(Control newCtrl,FlexControl flexCtrl)
        {
            if (!IsEnabled(flexCtrl))
                newCtrl.Enabled = false;
        }

        /// <summary>
        /// TabOrder sets TabIndex; TabStop is true only for the exact, case-sensitive text "True",
        /// so "true" turns tab stops off.
        /// </summary>
        private void ProcessTabOrder(Control newCtrl, FlexControl flexCtrl)
        {
            string tabOrder = flexCtrl.GetAttribute("TabOrder");
            string tabStop = flexCtrl.GetAttribute("TabStop");

            if (tabOrder != null)
                newCtrl.TabIndex = Convert.ToInt32(tabOrder);
            if (tabStop != null)
                newCtrl.TabStop = (tabStop.CompareTo("True") == 0);

        }

        /// <summary>
        /// "true" or "t" in any case makes the box multiline with a vertical scroll bar and anchors
        /// it on all four sides, so it grows with its container.
        /// </summary>
        private void ProcessMultiline(MobileTextbox newTextBox, FlexControl flexCtrl)
        {
            string ml = flexCtrl.GetAttribute("IsMultiLine");
            if (ml != null)
            {
                ml = ml.ToLower();
                if (ml.CompareTo("true") == 0 || ml.CompareTo("t") == 0)
                {
                    newTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    newTextBox.Multiline = true;
                    newTextBox.ScrollBars = ScrollBars.Vertical;
                }
            }
        }

        /// <summary>
        /// Size and location come first because later steps, such as carry-over placement and
        /// button positions, read the control's bounds.
        /// </summary>
        private void ProcessCommonAttributes(Control newCtrl, FlexControl flexCtrl)
        {
            ProcessSizeAndLocation(newCtrl, flexCtrl);
            ProcessEnabled(newCtrl, flexCtrl);
            ProcessTabOrder(newCtrl, flexCtrl);
        }

        /// <summary>
        /// Adds a narrow toggle just left of an input control: 7 pixels left and 6x18 normally,
        /// doubled on hi-res. Nothing is added for an empty binding or a null or disabled buddy,
        /// which is why callers disable read-only controls before calling this. It is added before
        /// the buddy itself, so it comes first in the container's collection.
        /// </summary>
        private void CreateCarryOverCtrl(Control.ControlCollection container, Control buddy, string binding)
        {
            if (binding == null || binding.Length == 0)
                return;

            if (buddy == null || buddy.Enabled == false)
                return;

            CarryOverControl co = new CarryOverControl();
            if (MobileApp.IsScreenHiRes())
            {
                co.Location = new Point(buddy.Location.X - 14, buddy.Location.Y);
                co.Size = new Size(12,36);
            }
            else
            {
                co.Location = new Point(buddy.Location.X - 7, buddy.Location.Y);
                co.Size = new Size(6,18);
            }
            
            co.Binding = binding;
            co.BindingClass = model.GetType().Name;
            co.Buddy = buddy;

            string value = "";
            // The stored entry key is the model class name plus the binding, so a "Signs" model
            // bound to "Color" reads "SignsColor"; when an entry exists the toggle starts pushed
            // and the value is applied.
            co.Pushed = carryOverService.LoadEntry(model.GetType().Name+binding, ref value);
            if (co.Pushed)
            {
                if (buddy is CheckBox)
                    (buddy as CheckBox).Checked = (value == "1");
                else
                    buddy.Text = value;

                // The model is written directly as well, rather than waiting for the control's
                // binding to write the carried value back.
                UpdateModel(binding, value);
            }

            co.TabStop = false;
            carryOverCtrls.Add(co);
            container.Add(co);
        }

        /// <summary>
        /// With exactly one child, no tab strip is shown: a scrolling full-page panel (240x228, or
        /// 480x456 on hi-res) holds that child's children directly, whatever the child's type.
        /// Otherwise a TabControl gets one page per child whose ControlType is "TabItem", and any
        /// other child is ignored.
        /// </summary>
        private void CreateTabCtrl(Control.ControlCollection container, FlexControl flexCtrl)
        {
            if (flexCtrl.Controls.Count == 1)
            {
                Panel panel = new Panel();
                panel.Location = new Point(0, 0);
                if (MobileApp.IsScreenHiRes())
                    panel.Size = new Size(480, 456);
                else
                    panel.Size = new Size(240, 228);
                panel.Anchor =  AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                panel.AutoScroll = true;

                FlexControl onlyChild = flexCtrl.Controls[0];
                container.Add(panel);

                ProcessControls(panel.Controls, onlyChild.Controls);
            }
            else
            {
                TabControl newTabControl = new TabControl();

                newTabControl.Location = new Point(0, 0);
                if (MobileApp.IsScreenHiRes())
                    newTabControl.Size = new Size(480, 456);
                else
                    newTabControl.Size = new Size(240, 228);
                newTabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                foreach( FlexControl item in flexCtrl.Controls)
                {
                    if(item.ControlType.CompareTo("TabItem") == 0)
                        CreateTabPage(newTabControl, item);
                }

                container.Add(newTabControl);
            }
        }

        /// <summary>
        /// Creates one scrolling page, 240x200 or 480x400 on hi-res, titled by Header (blank when
        /// missing), and builds its children into it recursively before adding it.
        /// </summary>
        private void CreateTabPage(TabControl container, FlexControl flexCtrl)
        {
            TabPage newTab = new TabPage();
            string header = flexCtrl.GetAttribute("Header");
            if(header == null)
                header = "";

            newTab.Location = new Point(0, 0);
            if (MobileApp.IsScreenHiRes())
                newTab.Size = new Size(480, 400);
            else
                newTab.Size = new Size(240, 200);
            newTab.Text = header;
            newTab.AutoScroll = true;
            ProcessControls(newTab.Controls, flexCtrl.Controls);

            container.TabPages.Add(newTab);
        }

        /// <summary>
        /// Chooses the control for a TextBox description. A ThruLookup field with a binding, or
        /// forced read-only mode, always gives a plain text box; otherwise the ControlType
        /// attribute picks one. An unknown type, or a Lookup without a binding, creates nothing.
        /// </summary>
        private void CreateTextBox(Control.ControlCollection container, FlexControl flexCtrl)
        {
            string ctrlType = flexCtrl.GetAttribute("ControlType");

            string simpleBinding = GetSimpleBinding(flexCtrl);

            if (simpleBinding != null)
            {
                string isThruLookup = flexCtrl.GetAttribute("IsThruLookup");
                if (isThruLookup != null && string.Compare(isThruLookup, "True", true) == 0)
                {
                    CreateMobileTextBox(container, flexCtrl);
                    return;
                }
            }

            if (forceControlsToBeReadOnly)
            {
                CreateMobileTextBox(container, flexCtrl);
                return;
            }

            switch (ctrlType)
            {
                case "Text":
                    CreateMobileTextBox(container, flexCtrl);
                    break;
                case "Number":
                    CreateMobileTextBox(container, flexCtrl);
                    break;
                case "Quantity":
                    CreateQuantity(container, flexCtrl);
                    break;
                case "DateTime":
                case "DateOnly":
                    CreateDateCtrl(container, flexCtrl);
                    break;
                case "TimeOnly":
                    CreateTimeCtrl(container, flexCtrl);
                    break;
                case "Lookup":
                    string rset = flexCtrl.GetAttribute("LookupRSet");
                    object list;

                    if (rset == null)
                        rset = "";

                    if (simpleBinding != null)
                    {
                        // A "cgSupports" lookup on a "Signs" model is shown as a plain text box
                        // instead of a lookup.
                        if ((rset == "cgSupports") && (model.GetType().Name == "Signs"))
                        {
                            CreateMobileTextBox(container, flexCtrl);
                            break;
                        }
                        switch (rset)
                        {
                            // These three lookups always get an auto-complete box, with its lookup
                            // button named "btn" plus the binding, such as "btnRoute" for binding
                            // "Route".
                            case "cgRoutes":
                            case "cgWho":
                            case "cgRequestIssues":
                                CreateAutoCompleteTextBox(container, flexCtrl, "btn" + simpleBinding);
                                break;
                            default:
                                // Other lookups use auto-complete when the manager has a list for
                                // them; otherwise a SimpleLookup with at least
                                // recordsBeforeAutoComplete entries does too, and a smaller one,
                                // or an empty rset name, gives a combo box.
                                list = serviceMgr.GetService<IAutoCompleteManager>().GetList(model.GetType().Namespace, rset);
                                
                                if (list != null)
                                {
                                    CreateAutoCompleteTextBox(container, flexCtrl, "btn" + simpleBinding);
                                }
                                else
                                {
                                    SimpleLookup lookup = String.IsNullOrEmpty(rset) ? null : new SimpleLookup(rset);
                                    if (lookup != null && lookup.Count >= recordsBeforeAutoComplete)
                                        CreateAutoCompleteTextBox(container, flexCtrl, "btn" + simpleBinding);
                                    else
                                        CreateComboBox(container, flexCtrl);
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the last backslash segment of Binding, so "Asset\Owner\Name" gives "Name"; a
        /// path without a backslash is returned whole and a missing Binding gives null.
        /// </summary>
        private string GetSimpleBinding(FlexControl flexCtrl)
        {
            string fullBinding = flexCtrl.GetAttribute("Binding");
            if (fullBinding != null)
            {
                int i = fullBinding.LastIndexOf("\\");
                if (i > -1)
                {
                    return fullBinding.Substring(i + 1);
                }
            }

            return fullBinding;
        }

        /// <summary>
        /// Forced read-only wins; otherwise an IsReadOnly value starting with "t" in any case means
        /// read-only.
        /// </summary>
        private bool IsReadOnly(FlexControl flexCtrl)
        {
            if (forceControlsToBeReadOnly)
            {
                return true;
            }
            string readOnly = flexCtrl.GetAttribute("IsReadOnly");
            if (readOnly != null)
            {
                readOnly = readOnly.ToLower();
                if (readOnly.StartsWith("t"))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Creates a text box whose subclass matches the bound property: any type name containing
        /// System.Int32 (Nullable&lt;Int32&gt; included) gives an IntegerTextBox, and System.Double
        /// a DoubleTextBox. The instance is swapped before any attribute is applied, so none is
        /// lost. Read-only boxes never get a carry-over toggle.
        /// </summary>
        private void CreateMobileTextBox(Control.ControlCollection container, FlexControl flexCtrl)
        {
            MobileTextbox newTextBox = new MobileTextbox();
            string simpleBinding = GetSimpleBinding(flexCtrl);

            if (simpleBinding != null)
            {
                Type infoType = model.GetType();
                System.Reflection.PropertyInfo prop = infoType.GetProperty(simpleBinding);
                if (prop != null)
                {
                    Type fieldType = prop.PropertyType;
                    if (fieldType.FullName.IndexOf("System.Int32") > -1)
                    {
                        newTextBox = new IntegerTextBox();
                    }
                    else if (fieldType.FullName.IndexOf("System.Double") > -1)
                    {
                        newTextBox = new DoubleTextBox();
                    }
                }
            }
            ProcessCommonAttributes(newTextBox, flexCtrl);
            ProcessMultiline(newTextBox, flexCtrl);

            string ctrlName = flexCtrl.GetAttribute("ID");
            if (ctrlName != null)
                newTextBox.Name = (ctrlName);
            if (IsReadOnly(flexCtrl))
                newTextBox.ReadOnly = true;

            if (simpleBinding != null)
            {
                string isThruLookup = flexCtrl.GetAttribute("IsThruLookup");
                if (isThruLookup != null && string.Compare(isThruLookup, "True", true) == 0)
                {
                    // A ThruLookup field reads its value through the related object instead of a
                    // direct property binding, and it is not recorded in the bindings list; when
                    // AttachThruLookup returns null the box stays unbound.
                    ThruLookupBinding binding = AttachThruLookup(flexCtrl);
                    if (binding != null)
                    {
                        newTextBox.SetLookupBinding(binding);
                        binding.GetCurrentValue();
                    }
                } 
                else
                    AttachTextBinding(newTextBox, simpleBinding);
            }

            newTextBox.Font = new Font("Tahoma", 7, FontStyle.Regular);

            if (newTextBox.ReadOnly == false && this.wantCarryOvers == true)
                CreateCarryOverCtrl(container, newTextBox, simpleBinding);
            container.Add(newTextBox);
        }

        /// <summary>
        /// Builds an auto-complete box with a lookup button and, for a loaded product, a goto
        /// button. A list counts as possibly shared only for LookupRSetType "Shared" on a linked
        /// view. A list that is not shared but is read-only or disabled falls back to a plain text
        /// box; the nested test at the top reduces to that same read-only condition.
        /// </summary>
        private void CreateAutoCompleteTextBox(Control.ControlCollection container, FlexControl flexCtrl, string buttonName)
        {
            string rset = flexCtrl.GetAttribute("LookupRSet");
            bool possiblySharedList = false;
            if (rset == null)
                rset = "";
            string rsetType = flexCtrl.GetAttribute("LookupRSetType");
            possiblySharedList = (rsetType != null && rsetType.CompareTo("Shared") == 0 && linked == true);

            if (!possiblySharedList || wantCarryOvers == false)
            {
                if (possiblySharedList == false && IsReadOnly(flexCtrl))
                {
                    CreateMobileTextBox(container, flexCtrl);
                    return;
                }
            }

            if (possiblySharedList == false && !IsEnabled(flexCtrl))
            {
                CreateMobileTextBox(container, flexCtrl);
                return;
            }

            if (serviceMgr == null)
                throw new Exception("Invalid service manager.  Unable to create Auto-complete text box.");

            // When the auto-complete manager has no list for this rset, a SimpleLookup of that
            // name is used instead.
            IAutoCompleteList list = serviceMgr.GetService<IAutoCompleteManager>().GetList(model.GetType().Namespace, rset);
            if (list == null)
                list = new SimpleLookup(rset);

            AutoCompleteTextbox newTextBox = new AutoCompleteTextbox(list, model.GetType().Namespace);
            ProcessCommonAttributes(newTextBox, flexCtrl);

            // A shared, read-only list outside carry-over mode keeps the auto-complete box but
            // makes it read-only, and further down its lookup button is left out of the container.
            if (possiblySharedList == true && IsReadOnly(flexCtrl) && wantCarryOvers == false)
                newTextBox.ReadOnly = true;

            bool gotoEnabled = false;
            string theRset = "";
            if (list != null)
            {
                try
                {
                    // An AutoCompleteEngine wraps another list, so its OriginalListType is
                    // examined instead.
                    string listTypeName = list.GetType().Name;
                    string listTypeNamespace = list.GetType().Namespace;

                    if (listTypeName == "AutoCompleteEngine")
                    {
                        AutoCompleteEngine engine = (AutoCompleteEngine)list;

                        listTypeName = engine.OriginalListType.Name;
                        listTypeNamespace = engine.OriginalListType.Namespace;
                    }

                    // For an "XInfoList" type in a ".Business" namespace, the matching
                    // "XRecordset" is created from the assembly named after that namespace;
                    // "InfoList" is 8 characters, hence the Substring.
                    if (listTypeName.EndsWith("InfoList") == true && listTypeNamespace.EndsWith(".Business") == true)
                    {
                        string recordsetName = listTypeName.Substring(0, listTypeName.Length - 8) + "Recordset";
                        System.Reflection.Assembly a = System.Reflection.Assembly.Load(listTypeNamespace);
                        Recordset rsetObj = (Recordset)a.CreateInstance(listTypeNamespace + "." + recordsetName);
                        if (rsetObj != null)
                        {
                            // The recordset name is reduced to a product name by removing "_cg",
                            // then every underscore, then a trailing "Lookup", so
                            // "_cgRoutesLookup" becomes "Routes"; the goto button appears only
                            // when that product is loaded.
                            theRset = rsetObj.GetRsetName();
                            theRset = theRset.Replace("_cg", "");
                            theRset = theRset.Replace("_", "");
                            if (theRset.EndsWith("Lookup"))
                                theRset = theRset.Substring(0, theRset.Length - 6);

                            if (serviceMgr.GetService<IProductsService>().IsProductLoaded(theRset))
                                gotoEnabled = true;
                        }
                    }
                }
                catch (Exception) { }

            }

            // Narrows the box to make room for buttons of 18 pixels plus a 2-pixel gap each, 20
            // per button (40 on hi-res). In the read-only shared case only a goto button may
            // follow; otherwise a lookup button always follows, plus an optional goto. A 150-pixel
            // box with goto enabled in the normal case becomes 110.
            if (possiblySharedList == true && IsReadOnly(flexCtrl) && wantCarryOvers == false)
            {
                if (MobileApp.IsScreenHiRes())
                    newTextBox.Size = new Size(newTextBox.Width - (gotoEnabled == true ? 40 : 0), newTextBox.Height);
                else
                    newTextBox.Size = new Size(newTextBox.Width - (gotoEnabled == true ? 20 : 0), newTextBox.Height);
            }
            else
            {
                if (MobileApp.IsScreenHiRes())
                    newTextBox.Size = new Size(newTextBox.Width - (gotoEnabled == true ? 80 : 40), newTextBox.Height);
                else
                    newTextBox.Size = new Size(newTextBox.Width - (gotoEnabled == true ? 40 : 20), newTextBox.Height);
            }
            string lookupBinding = GetSimpleBinding(flexCtrl);

            if (lookupBinding != null)
            {
                lookupBinding = GetSimpleBinding(flexCtrl);
                AttachBinding(newTextBox, lookupBinding);
            }
            newTextBox.Font = new Font("Tahoma", 7, FontStyle.Regular);

            ImageButton lookupBtn = new ImageButton();
            GotoButton gotoBtn = null;
            // The lookup button sits 2 pixels right of the box, so it must be placed after the
            // width has been reduced.
            lookupBtn.Location = new Point(newTextBox.Right + 2, newTextBox.Top);
            if (MobileApp.IsScreenHiRes())
                lookupBtn.Size = new Size(36, 36);
            else
                lookupBtn.Size = new Size(18, 18);
            lookupBtn.TabStop = false;
            lookupBtn.Name = buttonName;
            if (btnClickedEventHandler != null)
                lookupBtn.Click += btnClickedEventHandler;

            // For shared lists the rset passed to Attach becomes the underlying list type's name
            // without "InfoList", unwrapping an AutoCompleteEngine first.
            if (rsetType != null && rsetType.CompareTo("Shared") == 0)
            {
                rset = list.GetType().Name;
                if (list.GetType().Name == "AutoCompleteEngine")
                    rset = ((AutoCompleteEngine)list).OriginalListType.Name;
                if (rset.EndsWith("InfoList"))
                    rset = rset.Substring(0, rset.Length - 8);
            }
            newTextBox.Attach(lookupBtn, rset);

            if (gotoEnabled == true)
            {
                // The goto button takes the lookup button's place when that button is not shown,
                // otherwise it sits 2 pixels to its right.
                gotoBtn = new GotoButton(theRset, newTextBox);
                if (possiblySharedList == true && IsReadOnly(flexCtrl) && wantCarryOvers == false)
                    gotoBtn.Location = new Point(newTextBox.Right + 2, newTextBox.Top);
                else
                    gotoBtn.Location = new Point(lookupBtn.Right + 2, lookupBtn.Top);
                
                if (MobileApp.IsScreenHiRes())
                    gotoBtn.Size = new Size(36, 36);
                else
                    gotoBtn.Size = new Size(18, 18);
                gotoBtn.TabStop = false;
            }

            // Unlike CreateMobileTextBox, read-only is not checked here; CreateCarryOverCtrl still
            // skips a disabled box.
            if (wantCarryOvers)
                CreateCarryOverCtrl(container, newTextBox, lookupBinding);
            container.Add(newTextBox);
            autoCompleteCtrls.Add(newTextBox);

            // The exact opposite of the read-only shared condition above, so the lookup button is
            // added in every other case.
            if (possiblySharedList == false || IsReadOnly(flexCtrl) == false || wantCarryOvers == true)
                container.Add(lookupBtn);

            if (gotoEnabled == true)
                container.Add(gotoBtn);

            // The initial text is taken from the model after binding and placement, and only when
            // there is a binding.
            if (String.IsNullOrEmpty(lookupBinding) == false)
            {
                string value = GetValueFromModel(lookupBinding);
                newTextBox.SetInitialValue(value);
            }
        }

        /// <summary>
        /// Creates a quantity control for the UnitCategory, resizes it after the layout attributes
        /// are applied, and binds its Text. Read-only disables the control instead of setting
        /// ReadOnly, which also keeps CreateCarryOverCtrl from adding a toggle.
        /// </summary>
        private void CreateQuantity(Control.ControlCollection container, FlexControl flexCtrl)
        {
            string category = flexCtrl.GetAttribute("UnitCategory");
            QuantityControl newQuantity = new QuantityControl(category);

            ProcessCommonAttributes(newQuantity, flexCtrl);
            newQuantity.AdjustSize();
            string lookupBinding = GetSimpleBinding(flexCtrl);
            if (lookupBinding != null)
                AttachBinding(newQuantity, lookupBinding);

            if (IsReadOnly(flexCtrl))
                newQuantity.Enabled = false;

            if (wantCarryOvers)
                CreateCarryOverCtrl(container, newQuantity, lookupBinding);
            container.Add(newQuantity);
        }

        /// <summary>
        /// Columns come from the children of the grid's first child; each one needs Header, UserID
        /// and an integer Width, and a child missing any of them is skipped.
        /// </summary>
        private void CreateGridColumns(ChildListviewPresenter newListView, FlexControl flexCtrl)
        {
            if (flexCtrl.Controls == null)
                return;
            if (flexCtrl.Controls.Count == 0)
                return;

            FlexControl parentCtrl = flexCtrl.Controls[0];
            if (parentCtrl == null)
                return;
            if (parentCtrl.Controls == null)
                return;

            foreach (FlexControl child in parentCtrl.Controls)
            {
                string header = child.GetAttribute("Header");
                string userID = child.GetAttribute("UserID");
                string width = child.GetAttribute("Width");

                if (header != null && userID != null && width != null)
                    newListView.AddColumnBinding(header, userID, Convert.ToInt32(width));
            }
        }

        /// <summary>
        /// Builds a grid named after RecordSetName, with Add, Edit and Delete buttons below it and
        /// a presenter that loads child rows. The grid is disabled when read-only or in carry-over
        /// mode, and that must happen before the buttons are made, since they copy its Enabled
        /// state.
        /// </summary>
        private void CreateGridControl(Control.ControlCollection container, FlexControl flexCtrl)
        {
            string relVar = flexCtrl.GetAttribute("RecordSetName");
            string nameSpace = model.GetType().Namespace;

            // create the grid
            ChildListviewCtrl newListView = new ChildListviewCtrl();
            ProcessCommonAttributes(newListView, flexCtrl);
            newListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            newListView.Font = new Font("Tahoma", 7, FontStyle.Regular);

            // make it ready only if it is
            string readOnly = flexCtrl.GetAttribute("IsReadOnly");
            if (readOnly != null)
            {
                readOnly = readOnly.ToLower();
                if (readOnly.StartsWith("t"))
                    newListView.Enabled = false;
            }

            if (wantCarryOvers)
            {
                newListView.Enabled = false;
            }

            // name it to match the binding
            if (relVar != null)
                newListView.Name = (relVar);

            container.Add(newListView);

            // add the edit buttons
            CreateAddEditDeleteButton(container, newListView);

            // fill it with the list with the binding
            ChildListviewPresenter listPresenter = new ChildListviewPresenter(newListView);
            childGrids.Add(listPresenter);

            CreateGridColumns(listPresenter, flexCtrl);
            // Columns are defined before Attach loads rows. The model's Oid must convert to an
            // integer, because a failed read returns "" and Convert.ToInt32("") throws.
            listPresenter.Attach(relVar, nameSpace, Convert.ToInt32(GetValueFromModel("Oid")), GetValueFromModel("ID"));
        }

        /// <summary>
        /// Places three 42x21 buttons (84x42 on hi-res) in a row 2 pixels below the grid, at
        /// offsets 0, 44 and 88 (doubled on hi-res), named "btnAdd", "btnEdit" and "btnDelete" plus
        /// the grid name. They are disabled along with the grid and anchored bottom-left so they
        /// follow a growing grid.
        /// </summary>
        private void CreateAddEditDeleteButton(Control.ControlCollection container, ChildListviewCtrl parentControl)
        {
            IImageService imageService = MobileApp.GetServiceMgr().GetService<IImageService>();

            ImageButton btnAdd = new ImageButton();
            ImageButton btnEdit = new ImageButton();
            ImageButton btnDelete = new ImageButton();

            btnAdd.Image = imageService.SmallBtn;
            btnEdit.Image = imageService.SmallBtn;
            btnDelete.Image = imageService.SmallBtn;

            btnAdd.DisabledImage = imageService.SmallBtnDisabled;
            btnEdit.DisabledImage = imageService.SmallBtnDisabled;
            btnDelete.DisabledImage = imageService.SmallBtnDisabled;

            string binding = parentControl.Name;
            btnAdd.Name = "btnAdd" + binding;
            btnEdit.Name = "btnEdit" + binding;
            btnDelete.Name = "btnDelete" + binding;

            btnAdd.Text = "Add";
            btnEdit.Text = "Edit";
            btnDelete.Text = "Delete";

            if (MobileApp.IsScreenHiRes())
            {
                btnAdd.Location = new System.Drawing.Point(parentControl.Left, parentControl.Bottom + 2);
                btnEdit.Location = new System.Drawing.Point(parentControl.Left + 88, parentControl.Bottom + 2);
                btnDelete.Location = new System.Drawing.Point(parentControl.Left + 176, parentControl.Bottom + 2);
                btnAdd.Height = btnEdit.Height = btnDelete.Height = 42;
                btnAdd.Width = btnEdit.Width = btnDelete.Width = 84;
            }
            else
            {
                btnAdd.Location = new System.Drawing.Point(parentControl.Left, parentControl.Bottom + 2);
                btnEdit.Location = new System.Drawing.Point(parentControl.Left + 44, parentControl.Bottom + 2);
                btnDelete.Location = new System.Drawing.Point(parentControl.Left + 88, parentControl.Bottom + 2);
                btnAdd.Height = btnEdit.Height = btnDelete.Height = 21;
                btnAdd.Width = btnEdit.Width = btnDelete.Width = 42;
            }

            btnAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            if (parentControl.Enabled == false)
            {
                btnAdd.Enabled = false;
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
            }

            // The grid always keeps the buttons, but they go into the container only when
            // FlexViewManager.GetControls returns something for the grid's name.
            parentControl.SetBtns(btnAdd, btnEdit, btnDelete);
            if (FlexViewManager.GetControls(parentControl.Name) != null)
            {
                container.Add(btnAdd);
                container.Add(btnEdit);
                container.Add(btnDelete);
            }
        }

        /// <summary>
        /// Read-only lookups become plain text boxes. Otherwise the combo is filled by rset type:
        /// "Normal" uses the generated lookup types, "Shared" the model's own list type, anything
        /// else a SimpleLookup, and with no LookupRSet it stays empty. The model value is added to
        /// the items before binding so the bound Text can match an entry.
        /// </summary>
        private void CreateComboBox(Control.ControlCollection container, FlexControl flexCtrl)
        {
            if (IsReadOnly(flexCtrl))
            {
                CreateMobileTextBox(container, flexCtrl);
                return;
            }

            ComboBox newComboBox = new ComboBox();
            ProcessCommonAttributes(newComboBox, flexCtrl);

            string rset = flexCtrl.GetAttribute("LookupRSet");
            string rsetType = flexCtrl.GetAttribute("LookupRSetType"); // Normal, Shared 

            if (rset != null)
            {
                if (rsetType != null && rsetType.CompareTo("Normal") == 0)
                    FillLookupCombo(newComboBox, rset);
                else if (rsetType != null && rsetType.CompareTo("Shared") == 0)
                    FillSharedLookupCombo(newComboBox);
                else
                    FillCombo(newComboBox, rset);

            }
            
            string binding = GetSimpleBinding(flexCtrl);

            if (binding != null)
            {
                string value = GetValueFromModel(binding);
                VerifyValueInCombo(newComboBox, value);
                AttachBinding(newComboBox, binding);
            }

            newComboBox.Font = new Font("Tahoma", 7, FontStyle.Regular);
            if (wantCarryOvers)
                CreateCarryOverCtrl(container, newComboBox, binding);
            container.Add(newComboBox);
        }

        /// <summary>
        /// Only ControlType "DateTime" includes the time; "DateOnly" and any other value give date
        /// mode. The binding has no Parse handler, and read-only disables the control, so no
        /// carry-over toggle follows.
        /// </summary>
        private void CreateDateCtrl(Control.ControlCollection container, FlexControl flexCtrl)
        {
            string ctrlType = flexCtrl.GetAttribute("ControlType");
            DateTimeMode theMode;
            switch (ctrlType)
            {
                case "DateTime":
                    theMode = DateTimeMode.DateTime;
                    break;
                case "DateOnly":
                    theMode = DateTimeMode.Date;
                    break;
                default:
                    theMode = DateTimeMode.Date;
                    break;
            }
            MobileDateCtrl newDateCtrl = new MobileDateCtrl(theMode);
            
            ProcessCommonAttributes(newDateCtrl, flexCtrl);
            newDateCtrl.AdjustSize();

            string simpleBinding = GetSimpleBinding(flexCtrl);
            if (simpleBinding != null)
            {
                Type infoType = model.GetType();
                System.Reflection.PropertyInfo prop = infoType.GetProperty(simpleBinding);
                if (prop != null)
                {
                    System.Windows.Forms.Binding bind = new System.Windows.Forms.Binding("Text", model, simpleBinding, true);
                    newDateCtrl.DataBindings.Add(bind);
                    bindings.Add(new MobileBinding(simpleBinding, bind));
                }
            }

            if (IsReadOnly(flexCtrl))
            {
                newDateCtrl.Enabled = false;
            }

            if (wantCarryOvers)
                CreateCarryOverCtrl(container, newDateCtrl, simpleBinding);
            container.Add(newDateCtrl);
        }

        /// <summary>
        /// Mirrors CreateDateCtrl for a time control, without a mode or AdjustSize step.
        /// </summary>
        private void CreateTimeCtrl(Control.ControlCollection container, FlexControl flexCtrl)
        {
            MobileTimeCtrl newTimeCtrl = new MobileTimeCtrl();
            ProcessCommonAttributes(newTimeCtrl, flexCtrl);

            string simpleBinding = GetSimpleBinding(flexCtrl);
            if (simpleBinding != null)
            {
                Type infoType = model.GetType();
                System.Reflection.PropertyInfo prop = infoType.GetProperty(simpleBinding);
                if (prop != null)
                {
                    System.Windows.Forms.Binding bind = new System.Windows.Forms.Binding("Text", model, simpleBinding, true);
                    newTimeCtrl.DataBindings.Add(bind);
                    bindings.Add(new MobileBinding(simpleBinding, bind));
                }
            }

            if (IsReadOnly(flexCtrl))
            {
                newTimeCtrl.Enabled = false;
            }
            newTimeCtrl.Font = new Font("Tahoma", 7, FontStyle.Regular);
            if (wantCarryOvers)
                CreateCarryOverCtrl(container, newTimeCtrl, simpleBinding);
            container.Add(newTimeCtrl);
        }

        /// <summary>
        /// Binds Checked rather than Text. A ThruLookup check box is disabled, so it never gets a
        /// carry-over toggle, and IsReadOnly is not consulted at all. An unbound box named
        /// "chkBreakFollows" binds to BreakFollows when the model has it and is hidden otherwise.
        /// </summary>
        private void CreateCheckBox(Control.ControlCollection container, FlexControl flexCtrl)
        {
            MobileCheckBox newCheckBox = new MobileCheckBox();
            ProcessCommonAttributes(newCheckBox, flexCtrl);

            string ctrlName = flexCtrl.GetAttribute("ID");
            if (ctrlName != null)
                newCheckBox.Name = (ctrlName);

            string caption = flexCtrl.GetAttribute("Caption");
            if (caption != null)
                newCheckBox.Text = (caption);

            string binding = GetSimpleBinding(flexCtrl);
            if (binding != null)
            {
                string isThruLookup = flexCtrl.GetAttribute("IsThruLookup");
                if (isThruLookup != null && string.Compare(isThruLookup, "True", true) == 0)
                {
                    ThruLookupBinding lookupBinding = AttachThruLookup(flexCtrl);
                    if (lookupBinding != null)
                    {
                        newCheckBox.SetLookupBinding(lookupBinding);
                        newCheckBox.Enabled = false;
                        lookupBinding.GetCurrentValue();
                    }
                } 
                else
                {
                    Type infoType = model.GetType();
                    System.Reflection.PropertyInfo prop = infoType.GetProperty(binding);
                    if (prop != null)
                    {
                        System.Windows.Forms.Binding bind = new System.Windows.Forms.Binding("Checked", model, binding, true);
                        newCheckBox.DataBindings.Add(bind);
                        bindings.Add(new MobileBinding(binding, bind));
                    }
                }
            }
            else if (newCheckBox.Name == "chkBreakFollows")
            {
                Type infoType = model.GetType();
                System.Reflection.PropertyInfo prop = infoType.GetProperty("BreakFollows");
                
                if (prop == null)
                    newCheckBox.Visible = false;
                else
                {
                    System.Windows.Forms.Binding bind = new System.Windows.Forms.Binding("Checked", model, "BreakFollows", true);
                    newCheckBox.DataBindings.Add(bind);
                    bindings.Add(new MobileBinding("BreakFollows", bind));
                }
            }

            newCheckBox.Font = new Font("Tahoma", 7, FontStyle.Regular);
            if (wantCarryOvers && newCheckBox.Enabled)
                CreateCarryOverCtrl(container, newCheckBox, binding);
            container.Add(newCheckBox);
        }

        /// <summary>
        /// Satellite control for the "btnSat" ID; it gets no click handler and is kept out of the
        /// tab order.
        /// </summary>
        private void CreateSatelliteButton(Control.ControlCollection container, FlexControl flexCtrl)
        {
            SatelliteControl newButton = new SatelliteControl();
            ProcessCommonAttributes(newButton, flexCtrl);

            string ctrlName = flexCtrl.GetAttribute("ID");
            if (ctrlName != null)
                newButton.Name = (ctrlName);

            newButton.TabStop = false;
            container.Add(newButton);
        }

        /// <summary>
        /// Creates an image button with a caption and the shared click handler. The image is chosen
        /// before the layout attributes are applied and is based on the raw Size text.
        /// </summary>
        private void CreateButton(Control.ControlCollection container, FlexControl flexCtrl)
        {
            string ctrlName = flexCtrl.GetAttribute("ID");
            if (ctrlName != null && ctrlName.CompareTo("btnSat") == 0)
            {
                CreateSatelliteButton(container, flexCtrl);
                return;
            }

            ImageButton newButton = new ImageButton();
            SetupButtonImage(newButton, flexCtrl);
            ProcessCommonAttributes(newButton, flexCtrl);

            if (ctrlName != null)
                newButton.Name = (ctrlName);
            newButton.TabStop = true;

            string caption = flexCtrl.GetAttribute("Caption");
            if (caption != null)
                newButton.Text = (caption);

            if (btnClickedEventHandler != null)
                newButton.Click += btnClickedEventHandler;

            container.Add(newButton);
        }

        /// <summary>
        /// Picture box stretched to its laid-out size, with no image set here.
        /// </summary>
        private void CreatePicture(Control.ControlCollection container, FlexControl flexCtrl)
        {
            PictureBox newPic = new PictureBox();
            ProcessCommonAttributes(newPic, flexCtrl);
            newPic.SizeMode = PictureBoxSizeMode.StretchImage;

            string ctrlName = flexCtrl.GetAttribute("ID");
            if (ctrlName != null)
                newPic.Name = ctrlName;

            container.Add(newPic);
        }

        /// <summary>
        /// Creates a label whose text comes from Caption or from a Text binding. Unbound, a
        /// description named "chkBreakFollows" is built as a check box instead and this label is
        /// never added, while "lblBreakFollows" is hidden when the model has no BreakFollows
        /// property. HorzAlign "Right" aligns the text right, and "DarkOrange" is the only Color
        /// value recognised.
        /// </summary>
        private void CreateLabel(Control.ControlCollection container, FlexControl flexCtrl)
        {
            Label newLabel = new Label();
            ProcessCommonAttributes(newLabel, flexCtrl);

            string caption = flexCtrl.GetAttribute("Caption");
            if (caption != null)
                newLabel.Text = caption;

            string ctrlName = flexCtrl.GetAttribute("ID");
            if (ctrlName != null)
                newLabel.Name = ctrlName;

            string binding = GetSimpleBinding(flexCtrl);
            if (binding != null)
                AttachBinding(newLabel, binding);
            else
            {
                if (newLabel.Name == "chkBreakFollows")
                {
                    CreateCheckBox(container, flexCtrl);
                    return;
                }
                else if (newLabel.Name == "lblBreakFollows")
                {
                    Type infoType = model.GetType();
                    System.Reflection.PropertyInfo prop = infoType.GetProperty("BreakFollows");

                    if (prop == null)
                        newLabel.Visible = false;
                }
            }

            newLabel.Font = new Font("Tahoma", 7, FontStyle.Regular);
            newLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            string horzAlign = flexCtrl.GetAttribute("HorzAlign");
            if (horzAlign != null && horzAlign.CompareTo("Right") == 0)
                newLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;

            string color = flexCtrl.GetAttribute("Color");
            if (color != null && color.CompareTo("DarkOrange") == 0)
            {
                newLabel.ForeColor = System.Drawing.Color.DarkOrange;
            }

            container.Add(newLabel);
        }

        /// <summary>
        /// Entry point: every field must be assigned before ProcessControls, because the Create
        /// methods read them. A Worksheets model without carry-overs switches on forced read-only
        /// mode, and a null description list creates nothing.
        /// </summary>
        public void CreateControls(object newModel, ICarryoverService carryOverService, bool wantCarryOvers, bool linked, EventHandler btnClickedEventHandler, Control.ControlCollection container, List<FlexControl> flexCtrls, IServiceMgr serviceMgr)
        {
            this.model = newModel;
            if (newModel.GetType().Name == "Worksheets")
            {
                if (wantCarryOvers == false)
                    forceControlsToBeReadOnly = true;
            }
            this.serviceMgr = serviceMgr;
            this.carryOverService = carryOverService;
            this.wantCarryOvers = wantCarryOvers;
            this.linked = linked;
            this.btnClickedEventHandler = btnClickedEventHandler;

            if (flexCtrls != null)
                ProcessControls(container, flexCtrls);
        }

        /// <summary>
        /// Controls are added in list order, with each carry-over toggle just before its input
        /// control; unknown ControlType values are skipped without error.
        /// </summary>
        private void ProcessControls(Control.ControlCollection container, List<FlexControl> flexCtrls)
        {
            foreach (FlexControl flexCtrl in flexCtrls)
            {
                switch (flexCtrl.ControlType)
                {
                    case "TabControl":
                        CreateTabCtrl(container, flexCtrl);
                        break;
                    case "TextBox":
                        CreateTextBox(container, flexCtrl);
                        break;
                    case "GridControl":
                        CreateGridControl(container, flexCtrl);
                        break;
                    case "CheckBox":
                        CreateCheckBox(container, flexCtrl);
                        break;
                    case "ButtonControl":
                        CreateButton(container, flexCtrl);
                        break;
                    case "ImageControl":
                        CreatePicture(container, flexCtrl);
                        break;
                    case "Label":
                        CreateLabel(container, flexCtrl);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so it reflects every grid created so far.
        /// </summary>
        public List<ChildListviewPresenter> GetChildGrids()
        {
            return this.childGrids;
        }

        /// <summary>
        /// Live list of all recorded Text and Checked bindings.
        /// </summary>
        public List<MobileBinding> GetBindings()
        {
            return this.bindings;
        }

        /// <summary>
        /// Live list of carry-over toggles, empty unless wantCarryOvers was set.
        /// </summary>
        public List<CarryOverControl> GetCarryOverCtrls()
        {
            return this.carryOverCtrls;
        }

        /// <summary>
        /// Live list of auto-complete boxes, including read-only shared ones.
        /// </summary>
        public List<AutoCompleteTextbox> GetAutoCompleteCtrls()
        {
            return this.autoCompleteCtrls;
        }
    }
}
