/*
 * Read-only CSLA object pairing a lookup type with a value text, both set once in the constructor.
 */
namespace QuateRio.Mobile.Core
{
	public class SimpleLookupInfo: Csla.ReadOnlyBase<SimpleLookupInfo>
	{
        private string lookupType;
        private string valueText;

        public SimpleLookupInfo(string lookupType, string valueText)
        {
            this.lookupType = lookupType;
            this.valueText = valueText;
        }

        public string LookupType
        {
            get { return this.lookupType; }
        }

        public string ValueText
        {
            get { return this.valueText; }
        }

        /// <summary>
        /// Returns 0 for every instance, so all objects report the same id.
        /// </summary>
        protected override object GetIdValue()
        {
            return 0;
        }
	}
}
