using System.Windows.Forms;

namespace QuateRio.Mobile.Core
{
    /// <summary>
    /// Pairs the model property a control is bound to with the WinForms binding made for it, so
    /// FlexView.ResetBinding can re-read one property.
    /// </summary>
    public class MobileBinding
    {
        private string modelProperty;
        private Binding binding;

        public MobileBinding(string modelProperty, Binding binding)
        {
            this.modelProperty = modelProperty;
            this.binding = binding;
        }

        public string ModelProperty
        {
            get { return modelProperty; }
        }

        public Binding Binding
        {
            get { return binding; }
        }
    }
}
