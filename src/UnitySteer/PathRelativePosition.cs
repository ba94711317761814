using UnityEngine;

namespace UnitySteer
{
	// This data type represents the position of a vehicle or any other game object
	// relative to a path.
	public struct PathRelativePosition
	{
		// How far outside of the path the vehicle is, measured from
		// the center of the path.
		public float Outside;
		
		// The tangent of the path at the vehicle's current "insideness".
		// If the vehicle is outside the path, the tangent is at the point
		// corresponding to the closest point in the path.
		public Vector3 Tangent;
		
		// Only useful for paths with multiple segments.
		// Tells which segment of the path the vehicle is currently at.
		public int SegmentIndex;
	}
}
