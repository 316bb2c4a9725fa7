using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
  public class MobileCheckBox : CheckBox
  {
    public MobileCheckBox()
    {
      // Pushes each toggle straight into the first binding, so the bound value updates as soon as
      // the box is clicked rather than when focus leaves.
      CheckStateChanged += CheckBoxStateChanged;
    }

    private void CheckBoxStateChanged(object sender, System.EventArgs e)
    {
      if (DataBindings.Count > 0)
        DataBindings[0].WriteValue();
    }

    /// <summary>
    /// Use this method to attach the lookup binding
    /// whose value changes set the checked state of this control.
    /// </summary>
    /// <param name="lookupBinding">The lookup binding to use.</param>
    public void SetLookupBinding(ThruLookupBinding lookupBinding)
    {
      lookupBinding.ValueChanged += new ValueChangedHandler(BindingValueChanged);
    }

    private void BindingValueChanged(object newValue)
    {
      // A null lookup value shows as unchecked; any other value must be a bool or the cast throws.
      if (newValue == null)
      {
        Checked = false;
        return;
      }
      Checked = (bool)newValue;
    }
  }
}
