/*
 * Parses a screen address of the form path?key=value&key=value. The constructor splits off the
 * query, keeps each well-formed pair, and pulls the base and sub component out of
 * Mobile/Components/ paths. The typed lookups all go through GetKeyValueString, and GetOperation
 * lowercases the last segment of the path. For example, "Mobile/Components/Pipe/Valve/Edit?oid=5"
 * gives BaseComponent "Pipe", SubComponent "Valve", operation "edit" and one parameter oid=5.
 */
using System;
using System.Collections.Generic;

namespace QuateRio.Mobile.Core
{
	public class URI
	{
		private string uri = string.Empty;
		private string path = string.Empty;
		private string paramString = string.Empty;
		private List<UriParameter> paramList = new List<UriParameter>();

		string baseComponent = string.Empty;
		string subComponent = string.Empty;

		public URI(string uri)
		{
			// Null and empty input are both rejected with ArgumentNullException.
			if (string.IsNullOrEmpty(uri))
			{
				throw new ArgumentNullException("uri");
			}
			this.uri = uri;
			int index = uri.IndexOf('?');
			if (index > -1)
			{
				path = uri.Substring(0, index);
				// A trailing '?' with nothing after it leaves paramString empty and the list
				// unparsed, which keeps CreateParameterListFromURI from throwing on empty text.
				if (index < (uri.Length - 1))
				{
					this.paramString = uri.Substring(index + 1);
					CreateParameterListFromURI(paramString);
				}
			}
			else
			{
				path = uri;
			}
			if (!string.IsNullOrEmpty(path))
			{
				index = path.IndexOf(@"Mobile/Components/");
				if (index < 0)
				{
					return;
				}
				// Every occurrence of the prefix is removed, not just the first; an index of 0
				// below means an empty segment, which stops parsing.
				string sub = path.Replace(@"Mobile/Components/", "");
				index = sub.IndexOf('/');
				if (index <= 0)
				{
					return;
				}
				baseComponent = sub.Substring(0, index);

				sub = sub.Substring(index + 1);
				// SubComponent is set only when another '/' follows, so
				// "Mobile/Components/Pipe/Valve" leaves it empty.
				index = sub.IndexOf('/');
				if (index <= 0)
				{
					return;
				}
				subComponent = sub.Substring(0, index);
			}
		}

		public string Uri
		{
			get { return uri; }
		}

		public string Path
		{
			get { return path; }
		}

		public string ParamString
		{
			get { return paramString; }
		}

		public string BaseComponent
		{
			get { return baseComponent; }
		}

		public string SubComponent
		{
			get { return subComponent; }
		}

		private void CreateParameterListFromURI(string paramString)
		{
			if (string.IsNullOrEmpty(paramString))
			{
				throw new ArgumentNullException("paramstring");
			}

			string[] paramSplit = paramString.Split('&');
			foreach (string param in paramSplit)
			{
				// Only exact key=value pieces are kept: "flag" and "a=b=c" are silently dropped.
				string[] keyValuePair = param.Split('=');
				if (keyValuePair.GetLength(0) == 2)
				{
					paramList.Add(new UriParameter(keyValuePair[0], keyValuePair[1]));
				}
			}
		}

		public string GetOperation()
		{
			return path.Substring(path.LastIndexOf('/')+1).ToLower();
		}
		/// <summary>
		/// The key match ignores case and the first match wins; when the key is absent, value is
		/// left as the caller passed it.
		/// </summary>
		public bool GetKeyValueString(string key, ref string value)
		{
			foreach (UriParameter param in paramList)
			{
				if (param.Key.ToLower().Equals(key.ToLower()))
				{
					value = param.Value;
					return true;
				}
			}
			return false;
		}
		public bool GetKeyValueBool(string key, ref bool value)
		{
			string valueText = string.Empty;
			if (GetKeyValueString(key, ref valueText))
			{
				// Convert throws on text it cannot parse, for example "yes" here or "5.0" for the
				// int lookup.
				value = Convert.ToBoolean(valueText);
				return true;
			}
			return false;
		}

		public bool GetKeyValueInt(string key, ref int value)
		{
			string valueText = string.Empty;
			if (GetKeyValueString(key, ref valueText))
			{
				value = Convert.ToInt32( valueText);
				return true;
			}
			return false;
		}
		public bool GetKeyValueDouble(string key, ref double value)
		{
			string valueText = string.Empty;
			if (GetKeyValueString(key, ref valueText))
			{
				value = Convert.ToDouble(valueText);
				return true;
			}
			return false;
		}
		public class UriParameter
		{
			private string key = string.Empty;
			private string value = string.Empty;
			public UriParameter(string key, string value)
			{
				this.key = key;
				this.value = value;
			}

			public string Key
			{
				get { return key; }
			}

			public string Value
			{
				get { return value; }
			}
		}
	}
}
