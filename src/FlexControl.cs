/*
 * Node in a tree of described controls, holding a type string fixed at construction, a child list
 * exposed through Controls, and string attributes keyed by name.
 */
using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
	public class FlexControl
	{
		public List<FlexControl> Controls
		{
			get { return controls; }
		}

		private string ctrlType;

		private List<FlexControl> controls = new List<FlexControl>();

		private Dictionary<string, string> attribs = new Dictionary<string, string>();

		public FlexControl(string ctrlType)
		{
			this.ctrlType = ctrlType;
		}
		public string ControlType
		{
			get
			{
				return this.ctrlType;
			}
		}

		public string GetAttribute(string key)
		{
			string val;
			if (attribs.TryGetValue(key, out val))
			{
				return val;
			}
			return null;
		}

        public void AddAttribute(string key, string value)
		{
			// Dictionary.Add throws on a repeated key, so each attribute can be set only once.
			attribs.Add(key, value);
		}

	}
}
