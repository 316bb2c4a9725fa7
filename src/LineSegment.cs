using System;
using ESRI.ArcGIS.Mobile.Geometries;

namespace QuateRio.Mobile.Core
{
	/// <summary>
	/// Defines the start and end coordinates of a straight line segment
	/// </summary>
	public class LineSegment
	{
		private Coordinate startPoint;
		private Coordinate endPoint;

		/// <summary>
		/// Gets or sets the start point of the line segment
		/// </summary>
		public Coordinate StartPoint
		{
			get
			{
				return startPoint;
			}

			set
			{
				this.startPoint = value;
			}
		}
		/// <summary>
		/// Gets or sets the end point of the line segment
		/// </summary>
		public Coordinate EndPoint
		{
			get
			{
				return endPoint;
			}

			set
			{
				this.endPoint = value;
			}
		}

		/// <summary>
		/// Constructs a new line segment base on the given start and 
		/// end points.
		/// </summary>
		/// <param name="startPoint">The coordinate at the start of the line</param>
		/// <param name="endPoint">The coordinate of the end point of the line</param>
		public LineSegment(Coordinate startPoint, Coordinate endPoint)
		{
			// Both end points are required, so a segment never holds a null coordinate through the
			// constructor; the setters do not check this.
			if (startPoint == null || endPoint == null)
			{
				// The whole message is passed as the parameter name here.
				throw new ArgumentNullException("Invalid point for a line segment.  Coordinate cannot be null.");
			}
			this.startPoint = startPoint;
			this.endPoint = endPoint;
		}
	}
}
