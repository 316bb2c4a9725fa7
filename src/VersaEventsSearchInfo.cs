/*
 * Represents one read-only row of an events search result and supplies the column headers and sort
 * keys for a list that shows such rows. Each sort key puts a chosen field first and falls back to
 * route and date, with dates rewritten so that text order matches date order.
 */
using System;
using System.Windows.Forms;

using Csla;

namespace QuateRio.Mobile.Core
{			
	public class VersaEventsSearchInfo : ReadOnlyBase<VersaSearchInfo>
	{
		int oid;
		int parentOid;
		int completed;
		string route;
		string activity;
		string id;
        
		Csla.SmartDate date = new Csla.SmartDate();				

		private VersaEventsSearchInfo()
		{
		}

		internal VersaEventsSearchInfo( int oid, int parentOid, int completed, string date, string route, string activity, string id ) 
		{
			this.oid = oid;
			this.parentOid = parentOid;
			this.completed = completed;
			// Quoting the slashes keeps them literal, whatever the culture's date separator is.
			this.date.FormatString = "MM'/'dd'/'yy";
			this.date.Text = date;
			this.route = route;
            this.id = id;
            this.activity = activity;
		}

		/* properties */
		public int Oid
		{
			get { return oid; }
		}
		
		public int ParentOid
		{
			get { return parentOid; }
		}

		public string Completed
		{
			get 
			{
				if(this.completed == 1)
				{
					return "X";
				}
				else
				{
					return "";
				}
			}
		}

		public string Date
		{
			get { return date.Text; }
		}

		public string Route
		{
			get { return route; }
		}

		public string Activity
		{
			get { return activity; }
		}

		public string Id
		{
			get { return id; }
		}

		// sorting strings
		public string SortCompleted
		{
			// Completed 1, route "R7" and a date of March 7, 2005 give "1 R7 2005 03 07"; an empty
			// date leaves a trailing space.
			get { return this.completed.ToString() + " " + FormatRoute() + " " + FormatDate(); }
		}
		
		public string SortDate
		{
			get { return FormatDate() + " " + FormatRoute(); }
		}
		
		public string SortDriveBy
		{
			get { return FormatRoute() + " " + FormatDate(); }
		}

		public string SortActivity
		{
			get { return this.activity + " " + FormatRoute() + " " + FormatDate(); }
		}
		
		public string SortId
		{
			get { return id + " " + FormatDate(); }
		}		

		private string FormatDate()
		{
			// An empty date yields an empty key part instead of reading the date value.
			if( this.date.Text.Length == 0 )
			{
				return "";
			}
			else
			{
				DateTime dateVal = this.date.Date;
				return string.Format( "{0:0000} {1:00} {2:00}", dateVal.Year, dateVal.Month, dateVal.Day );
			}
		}
		
		private string FormatRoute()
		{
			return this.route;
		}

		/// <summary>
		/// Csla uses this OID as the object's identity.
		/// </summary>
		protected override object GetIdValue()
		{
			return this.oid;
		}

		/// <summary>
		/// The headers follow the row's column order of completed, date, route, activity and id;
		/// the widths are in pixels and total 319.
		/// </summary>
		public static ColumnHeader[] GetColumnHeaders()
		{
			ColumnHeader[] list = new ColumnHeader[5];
			for( int i = 0; i < 5; i++ )
			{
				list[i] = new ColumnHeader();
			}
			
			list[0].Text = "x";
			list[0].Width = 20;

			list[1].Text = "date";
			list[1].Width = 48;

			list[2].Text = "route *";
			list[2].Width = 120;
			
			list[3].Text = "activity";
			list[3].Width = 90;			

			list[4].Text = "id";
			list[4].Width = 41;
		 	
			return list;
		}		
	}
}
