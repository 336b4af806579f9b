using UnityEngine;

/// <summary>
/// A lane class in track finder system.
/// </summary>
[System.Serializable]
public class TrackLane {

	public TrackLane(Transform originTransform, TrackLaneSide side) {
		OriginTransform = originTransform;
		Side = side;
	}

	/// <summary>
	/// Search direction of left or right lane.
	/// </summary>
	/// <value>Ray direction.</value>
	public Vector3 SearchDirection {
		get {
			// The ray is the origin's right axis scaled by the integer value of Side, so that
			// value sets both its direction and its length factor.
			return (float)Direction * OriginTransform.right;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is present.
	/// </summary>
	/// <value><c>true</c> if this instance is present; otherwise, <c>false</c>.</value>
	public bool IsPresent {
		get {
			// A default RaycastHit has no transform, so clearing Hit or a missed cast makes the
			// lane absent.
			return Hit.transform != null;
		}
	}

	/// <summary>
	/// Gets or sets the hit.
	/// </summary>
	/// <value>The hit.</value>
	public RaycastHit Hit {
		get;
		set;
	}

	/// <summary>
	/// Gets the name of lane collider. Name defines lane format.
	/// </summary>
	/// <value>The name.</value>
	public string Name {
		get {
			if(Hit.transform != null) {
				return Hit.transform.name;
			}
			// Null without a hit, so callers check for null or empty.
			return null;
		}
	}

	/// <summary>
	/// Gets or sets the side.
	/// </summary>
	/// <value>The side.</value>
	public TrackLaneSide Side {
		get;
		set;
	}

	/// <summary>
	/// Gets the direction.
	/// </summary>
	/// <value>The direction.</value>
	public int Direction {
		get {
			return (int)(Side);
		}
	}

	/// <summary>
	/// Works as local transform of lanes.
	/// </summary>
	/// <value>The origin transform.</value>
	private Transform OriginTransform {
		get;
		set;
	}
}
