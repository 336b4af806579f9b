using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Path finder class finds track and vehicle moves on the track.
/// </summary>
public class PathFinder : FoxBase, IAdvancedResetable {

	/// <summary>
	/// Layers which defines track.
	/// </summary>
	public LayerMask LaneLayers;

	/// <summary>
	/// Layer which defines ground plane.
	/// </summary>
	public LayerMask GroundPlaneMask;

	/// <summary>
	/// Layers which defines ground plane and power-up pickups over death zone(hole).
	/// </summary>
	public LayerMask GapAndGroundMask;

	// PathFinder is not singleton class but it can be accessed from everywhere. I used singleton pattern intentionally.
	private static PathFinder _Current;
	private bool IsResetting;

	/// <summary>
	/// Distance of rays.<br />
	/// <b>X Axis</b>: Distance of rays for left and right lanes.<br />
	/// <b>Y Axis</b>: Distance of ray for ground under player ball.<br />
	/// <b>Z Axis</b>: Not used.
	/// </summary>
	public Vector3 TrackRayLength = new Vector3(2f, 15f, 0f);

	/// <summary>
	/// When finding new ground normals, there could be up and down movements in player ball's position.
	/// This may cause unwanted ground scratches/hoppings. PositionAdjustmentSpeed is lerp speed of position calculation of player ball.<br />
	/// Small values means slower lerps and less jumping/scratching.
	/// </summary>
	public float PositionAdjustmentSpeed = 1f;

	/// <summary>
	/// When ground normal changes, ball's direction should be changed wheter it is lane change or straightforward movement.<br />
	/// DirectionChangeSpeed is lerp speed of direction and rotation calculations. Small values means better stability and more delay.
	/// </summary>
	public float DirectionChangeSpeed = 1f;

	/// <summary>
	/// I have three rays from lane origin on the track. Two of them are used for lane tracking. Third one is used for better direction change reactions.
	/// This value slightly rotates direction of ray to correct positions.
	/// </summary>
	public float RayAngleAdjustment = 0.135f;

	/// <summary>
	/// Lanes are located under the vehicle body instead of the exact position of lane tracker objects so I need some adjustment for correct ray generations.
	/// </summary>
	public Vector3 RayOriginAdjustment = new Vector3(0, 0.1f, 0);

	/// <summary>
	/// Rays which are used for ground level and up-down movements detections.
	/// </summary>
	public Vector3[] GroundRayOrigins = new Vector3[] { new Vector3(0, 1, 1), new Vector3(0, 1, -1) };

	/// <summary>
	/// Forward movement speed.
	/// </summary>
	public float Speed = -1f;

	private Vector3 LastHitPoint;
	private Vector3 LastHitNormal;
	private Vector3 TargetOrtho;
	private Vector3 CurrentOrtho;
	private bool AnyPointHit;

	private Vector3 LastGroundNormal;
	private bool GroundNormalChanged;
	private Vector3 LastPosition;

	//Public members
	public bool ChangingLanes;
	private TrackLane TargetLane;
	public float LaneChangeHeightAdjustment;


	/// <summary>
	/// Defines ground level change types.
	/// </summary>
	public enum GroundLevelType {
		/// <summary>
		/// Same as current level.
		/// </summary>
		Level, 

		/// <summary>
		/// +y level change.
		/// </summary>
		LevelUp, 

		/// <summary>
		/// -y level change.
		/// </summary>
		LevelDown,

		/// <summary>
		/// Just hole in ground plane, fall down.
		/// </summary>
		Hole
	};

	/// <summary>
	/// Ground level events.
	/// </summary>
	public delegate void GroundLevelChangeDetectedHandler(GroundLevelType type, float diff);

	/// <summary>
	/// Ground level event.
	/// </summary>
	public event GroundLevelChangeDetectedHandler GroundLevelChanged;

	/// <summary>
	/// Gets the current instance.
	/// </summary>
	/// <value>The current.</value>
	public static PathFinder Current {
		get {
			if(_Current == null) {
				// Looked up again on every access while nothing is cached.
				_Current = FoxBase.GetObject<PathFinder>();
			}
			return _Current;
		}
	}

	/// <summary>
	/// Gets the left lane.
	/// </summary>
	/// <value>The left lane.</value>
	private TrackLane LeftLane {
		get;
		set;
	}

	/// <summary>
	/// Gets the right lane.
	/// </summary>
	/// <value>The right lane.</value>
	private TrackLane RightLane {
		get;
		set;
	}

	/// <summary>
	/// Gets the cached transform.
	/// </summary>
	/// <value>The cached transform.</value>
	public Transform CachedTransform {
		get;
		private set;
	}

	/// <summary>
	/// Gets a value indicating whether this instance is airborn. Set to true when there is no ground 
	/// found under vehicle.
	/// </summary>
	/// <value><c>true</c> if this instance is airborn; otherwise, <c>false</c>.</value>
	public bool IsAirborn {
		get;
		private set;
	}

	/// <summary>
	/// Gets the total lane count of track.
	/// </summary>
	/// <value>The current lane count.</value>
	public int CurrentLaneCount {
		get;
		private set;
	}

	/// <summary>
	/// Gets the current lane index of vehicle.
	/// </summary>
	/// <value>The current lane index.</value>
	public int CurrentLaneIndex {
		get;
		private set;
	}

	public int CurrentCenterOffset {
		get {
			// Integer division truncates before CeilToInt, so with 3 lanes this is 1 + 1 - index:
			// 1, 0 and -1 for lanes 1, 2 and 3. With 4 lanes it is 3 - index, so lane 3 gives 0.
			return (Mathf.CeilToInt(this.CurrentLaneCount / 2) + 1 - this.CurrentLaneIndex);
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance has proper ground present.
	/// If there isn't proper ground present, it doesn't try to calculate tilt, ground character.
	/// </summary>
	/// <value><c>true</c> if this instance has ground present; otherwise, <c>false</c>.</value>
	public bool HasGroundPresent {
		get;
		private set;
	}

	/// <summary>
	/// Gets the last known Y position of ball.
	/// </summary>
	/// <value>The last known Y position of vehicle.</value>
	public float LastKnownYPos {
		get;
		private set;
	}

	/// <summary>
	/// Gets the target position.
	/// </summary>
	/// <value>The target position.</value>
	public Vector3 TargetPosition {
		get;
		set;
	}

	/// <summary>
	/// Gets a value indicating whether any lane is present.
	/// Useful for fail recognition.
	/// </summary>
	/// <value><c>true</c> if any lane present; otherwise, <c>false</c>.</value>
	public bool AnyLanePresent {
		get {
			return RightLane.IsPresent || LeftLane.IsPresent;
		}
	}

	/// <summary>
	/// Gets or sets the total distance.
	/// </summary>
	/// <value>The total distance.</value>
	public float TotalDistance {
		get;
		set;
	}

	/// <summary>
	/// Gets the current ground mask. Dependent of possibility of falling down(hole).
	/// </summary>
	/// <value>The current ground mask.</value>
	public LayerMask CurrentGroundMask {
		get {
			//If character is passing over holes, we need to look for ground under it too.
			if((PowerupManager.PlayerIsInvincible) || Player.Current.Settings.IgnoreDeathColliders) {
				return GapAndGroundMask;
			}
			return GroundPlaneMask;
		}
	}

	/// <summary>
	/// PathFinderState defines state of track finder.
	/// </summary>
	public enum PathFinderState {
		/// <summary>
		/// System idle, not tracking or moving ball
		/// </summary>
		Idle = 0x00, 

		/// <summary>
		/// Searching for lanes or new ground normal
		/// </summary>
		Searching = 0x01, 

		/// <summary>
		/// Tracking lanes and moving ball
		/// </summary>
		Active = 0x02
	};

	private RaycastHit LastGroundHit {
		get;
		set;
	}

	private RaycastHit CurrentGroundHit {
		get;
		set;
	}

	private Transform CurrentGroundTransform {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the state of PathFinder.
	/// </summary>
	/// <value>The state.</value>
	public PathFinderState State {
		get;
		set;
	}

	private void Start() {
		CachedTransform = transform;
		LeftLane = new TrackLane(CachedTransform, TrackLaneSide.Left);
		RightLane = new TrackLane(CachedTransform, TrackLaneSide.Right);
		LastPosition = CachedTransform.position;
		HasGroundPresent = true;
		TargetPosition = CachedTransform.position;
		State = PathFinderState.Idle;
		// Default so TargetLane is never null before the first lane change.
		TargetLane = LeftLane;
	}

	private void Update() {
		//Dont track if system is set to idle or resetting.
		if(State == PathFinderState.Idle || IsResetting) {
		   return;
		}

		//Dont move if game is in menu and level selection.
		if(PowerupManager.IsInSelectionMode && Time.timeScale <= 0.01f) {
			return;
		}

		CalibratePosition();
		Vector3 up = AdjustGroundAlignment();

		AdjustDirection(up, ChangingLanes);
			
		LaneChangeHeightAdjustment = 0;

		if(ChangingLanes) {
			Vector3 groundPoint, groundNormal;
			// Half a unit back from the target lane's surface along its normal, so the ground
			// probe starts beside the lane rather than inside it.
			Vector3 targetPos = TargetLane.Hit.point - (TargetLane.Hit.normal * 0.5f);
			//Grab current transforms properties.
			if(GetGroundDataAtPosition(targetPos, out groundPoint, out groundNormal)) {
				// The vertical jump from snapping onto the target lane's ground. It is reset above
				// every frame, so it is non-zero only on the frame a lane change is applied.
				LaneChangeHeightAdjustment = CachedTransform.position.y - groundPoint.y;
				CachedTransform.position = groundPoint;
				// The second out value is the ground normal, used here as up.
				CachedTransform.rotation = Quaternion.LookRotation(CachedTransform.forward, groundNormal);
			}

			// Cleared so the following AdjustDirection casts fresh instead of restoring the
			// pre-change rotation.
			AnyPointHit = false;
			AdjustDirection(up, true);
		}

		//Move ball
		if(State == PathFinderState.Active){
			CachedTransform.Translate(0, 0, Speed * Time.deltaTime);
		}

		//Find lanes.
		CheckLane(LeftLane);
		CheckLane(RightLane);

		// Lane change requests made after this point, including the invincible ones below, are
		// applied on the next Update.
		ChangingLanes = false;

		//If player has invincible powerup follow other lane and don't change lanes.
		if(!RightLane.IsPresent && PowerupManager.PlayerIsInvincible) {
			// With invincibility, a missing lane pushes the vehicle toward the side still present,
			// and the lane index is not read from the name this frame.
			TryChangeLane(TrackLaneSide.Left);
		} else if(!LeftLane.IsPresent && PowerupManager.PlayerIsInvincible) {
			TryChangeLane(TrackLaneSide.Right);
		} else {
			//Check current lane index by looking where the lane path starts at.
			if(!string.IsNullOrEmpty(LeftLane.Name)) {
				// The lane index and count are read from the left lane collider's name. The
				// third-last character is the current 1-based lane index and the last one is the
				// lane count, so a name ending in "2_3" gives lane 2 of 3. Only single digits
				// work. A name of three characters or fewer, or a non-digit, leaves the previous
				// values.
				string name = LeftLane.Name;

				if(name.Length - 3 > 0) {
					int laneIndex;
					if(int.TryParse(name.Substring(name.Length - 3, 1), out laneIndex)) {
						CurrentLaneIndex = laneIndex;
					}

					int laneCount;
					if(int.TryParse(name.Substring(name.Length - 1, 1), out laneCount)) {
						CurrentLaneCount = laneCount;
					}
				}
			}
		}
		//Level change detection.
		if(HasGroundPresent && !GroundNormalChanged) {
			// Skipped when the ground normal changed, so the start of a slope is not reported as a
			// step. LastGroundHit still holds the previous frame's hit here.
			DetectLevelChanges(CurrentGroundHit.point, LastGroundHit.point);
		}
		
		// InverseTransformDirection only rotates, so both positions are put on the vehicle's
		// current axes and the z difference is this frame's travel along forward. The absolute
		// value means backward motion also adds.
		Vector3 currentPos = CachedTransform.InverseTransformDirection(CachedTransform.position);
		Vector3 lastPos = CachedTransform.InverseTransformDirection(LastPosition);
		this.TotalDistance += Mathf.Abs((currentPos - lastPos).z);
		LastPosition = CachedTransform.position;

		//When both lanes are found ready for operation.
		if(RightLane.IsPresent && LeftLane.IsPresent) {
			// Searching becomes Active only once both lanes are hit. Losing a lane does not drop
			// it back here.
			State = PathFinderState.Active;
		}

		if(LastGroundHit.transform) {
			if(CurrentGroundHit.transform) {
				// A new parent of the ground collider means a new section was entered. That parent
				// must carry a TrackSection, and the current section is not entered again.
				if(LastGroundHit.transform.parent != CurrentGroundHit.transform.parent && TrackBuilder.Current.CurrentSection) {
					if(CurrentGroundHit.transform.parent != TrackBuilder.Current.CurrentSection.CachedTransform) {
						TrackBuilder.Current.TrackSectionEnter(CurrentGroundHit.transform.parent.GetComponent<TrackSection>());
					}
				}
			}
		}

		// Must stay last so next frame's level and section checks compare against this frame's
		// ground.
		LastGroundHit = CurrentGroundHit;
	}

	/// <summary>
	/// Lane finder.
	/// </summary>
	/// <param name="lane">Lane.</param>
	private void CheckLane(TrackLane lane) {
		RaycastHit tmp;
		
		Vector3 pos = CachedTransform.position;
		pos += RayOriginAdjustment;
		// Tilted up by RayAngleAdjustment. RayOriginAdjustment is added in world space here, but
		// in local space in AdjustDirection.
		if(Physics.Raycast(pos, lane.SearchDirection + (CachedTransform.up * RayAngleAdjustment), out tmp, TrackRayLength.x, LaneLayers)) {
			Debug.DrawLine(pos, tmp.point, Color.yellow);
		} else {
			Debug.DrawRay(pos, lane.SearchDirection * TrackRayLength.x, Color.red);
		}
		// On a miss tmp is empty, so the lane's IsPresent turns false.
		lane.Hit = tmp;
	}

	/// <summary>
	/// Adjusts vehicle rotation based on ground normal.
	/// </summary>
	/// <param name="upDirection">Up direction.</param>
	private void AdjustDirection(Vector3 upDirection, bool laneChanged) {
		// Diagonal probe to the right and half a unit forward, tilted up by RayAngleAdjustment, to
		// read the lane's normal ahead of the vehicle.
		Vector3 direction = CachedTransform.right + CachedTransform.forward * 0.5f + (CachedTransform.up * RayAngleAdjustment);
		RaycastHit aTmp;

		Vector3 pos = CachedTransform.position;
		pos += CachedTransform.TransformDirection(RayOriginAdjustment);

		// With a known previous hit and no lane change, the last rotation is restored first. If
		// the last hit point still lies ahead, the ray is aimed straight at it so the cast does
		// not pick up lane geometry behind the vehicle.
		if(AnyPointHit && !laneChanged) {
			//Restore last known normal.
			CachedTransform.rotation = Quaternion.LookRotation(-CurrentOrtho, upDirection);
			//Check for backward ray cast anomalies
			Vector3 hitDiff = LastHitPoint - CachedTransform.position;
			float dot = Vector3.Dot(CachedTransform.forward, hitDiff.normalized);
			if(dot > 0) {
				direction = LastHitPoint - pos;
			}
		}

		if(Physics.Raycast(pos, direction, out aTmp, TrackRayLength.x, LaneLayers)) {
			AnyPointHit = true;
			bool curvOrElev = TrackBuilder.Current.CurrentSection != null && TrackBuilder.Current.CurrentSection.IsCurvedOrElevated;
			//Normals and point may be changed under different circumstances.
			if(aTmp.normal != LastHitNormal || curvOrElev || laneChanged) {

				// The third vector comes out perpendicular to both the lane normal and up, i.e.
				// along the lane, and its negation becomes forward.
				Vector3 cross = aTmp.normal;
				Vector3 ortho = Vector3.zero;
				Vector3 up = upDirection;
				// OrthoNormalize changes given vectors values so need to copy them into a new vector to use it later.
				Vector3.OrthoNormalize(ref cross, ref up, ref ortho);

				LastHitPoint = aTmp.point;
				TargetOrtho = ortho;
			}

			LastHitNormal = aTmp.normal;
			CurrentOrtho = TargetOrtho;

			CachedTransform.rotation = Quaternion.LookRotation(-CurrentOrtho, upDirection);
		}
	}

	//Found vehicle's normal has basically no meaning for gameplay since car can handle any direction movement.
	//GroundNormal is the normal of the track under vehicle.

	/// <summary>
	/// Gets the ground data at position by looking for ground under vehicle.
	/// </summary>
	/// <returns><c>true</c>, if ground data at position was gotten, <c>false</c> otherwise.</returns>
	/// <param name="origin">Ray origin.</param>
	/// <param name="point">Output ground position.</param>
	/// <param name="normal">Output ground normal.</param>
	public bool GetGroundDataAtPosition(Vector3 origin, out Vector3 point, out Vector3 normal) {
		// Uses GapAndGroundMask, so pickups over holes count as ground here whatever the
		// invincibility state.
		return GetGroundDataAtPosition(origin, out point, out normal, GapAndGroundMask);
	}

	/// <summary>
	/// Gets the ground data at position by looking for ground under vehicle.
	/// </summary>
	/// <returns><c>true</c>, if ground data at position was gotten, <c>false</c> otherwise.</returns>
	/// <param name="origin">Ray origin.</param>
	/// <param name="point">Output ground position.</param>
	/// <param name="normal">Output ground normal.</param>
	/// <param name="groundMask">Ground mask.</param>
	public bool GetGroundDataAtPosition(Vector3 origin, out Vector3 point, out Vector3 normal, LayerMask groundMask) {
		RaycastHit hit;
		Vector3 direction = -CachedTransform.up;
		// Casts along the vehicle's down, not world down, for a fixed 5 units. On a miss both
		// outputs are zero, so callers must check the result.
		if(Physics.Raycast(origin, direction, out hit, 5, groundMask)) {
			normal = hit.normal;
			point = hit.point;
			return true;
		} else {
			normal = point = Vector3.zero;
			return false;
		}
	}

	/// <summary>
	/// Gets the ground present.
	/// </summary>
	/// <returns><c>true</c> if ground present otherwise, <c>false</c>.</returns>
	/// <param name="origin">Ray origin.</param>
	public bool GetGroundPresent(Vector3 origin) {
		// Casts world down for 10 units with the state-dependent mask.
		return Physics.Raycast(origin, Vector3.down, 10f, CurrentGroundMask);
	}

	/// <summary>
	/// Adjusts ball vertical position by casting array of rays.
	/// </summary>
	/// <returns>Returns new ground normal depens on collided ground children, rays and their directions.</returns>
	private Vector3 AdjustGroundAlignment() {
		RaycastHit hit;
		bool hasGround = false;
		Vector3 origin = GroundRayOrigins[0];
		Vector3 pos = CachedTransform.position;
		pos += CachedTransform.TransformDirection(origin);
		Vector3 direction = -CachedTransform.up;
		
		// Once ground is lost, the vehicle's tilt is not used and the probe casts world down.
		if(!HasGroundPresent) {
			direction = Vector3.down;
		}

		// Assumed changed until a primary hit proves otherwise, which blocks level detection on
		// fallback frames.
		GroundNormalChanged = true;
		IsAirborn = false;

		if(Physics.Raycast(pos, direction, out hit, TrackRayLength.y, CurrentGroundMask)) {
			Debug.DrawRay(hit.point, hit.normal * hit.distance, Color.green);
			LastKnownYPos = hit.point.y;
			CachedTransform.position = hit.point;

			GroundNormalChanged = hit.normal != LastGroundNormal;
			LastGroundNormal = hit.normal;
			HasGroundPresent = true;

			IsAirborn = false;

			hasGround = true;
			CurrentGroundHit = hit;

		} else if(Physics.Raycast(pos, -direction, out hit, TrackRayLength.y, CurrentGroundMask)) {
			// The reverse cast finds ground above the probe. Its normal faces the downward side,
			// so it is negated to stay an up vector.
			Debug.DrawRay(hit.point, hit.normal * hit.distance, Color.green);
			LastKnownYPos = hit.point.y;
			CachedTransform.position = hit.point;

			GroundNormalChanged = -hit.normal != LastGroundNormal;
			LastGroundNormal = -hit.normal;
			HasGroundPresent = true;

			IsAirborn = false;

			hasGround = true;
			CurrentGroundHit = hit;

		} else {
			// Fallback probes from the other origins, with height held at LastKnownYPos. A hit
			// here counts as ground but leaves position and normal unchanged and does not set
			// HasGroundPresent.
			for(int i=1;i<GroundRayOrigins.Length;i++) {
				
				Vector3 tmp = CachedTransform.position;
				tmp.y = LastKnownYPos;
				CachedTransform.position = tmp;
				
				origin = GroundRayOrigins[i];
				pos = CachedTransform.position;
				pos += CachedTransform.TransformDirection(origin);
				direction = -CachedTransform.up;

				if(Physics.Raycast(pos, direction, out hit, TrackRayLength.y, CurrentGroundMask)) {
					CurrentGroundHit = hit;
					hasGround = true;
					break;
				}
			}
		}

		if(!hasGround) {
			// Hole is raised only on the frame ground is lost, with a diff of 0.
			if(HasGroundPresent && GroundLevelChanged != null) {
				GroundLevelChanged(GroundLevelType.Hole, 0);
			}
			HasGroundPresent = false;
			IsAirborn = true;
		}

		return LastGroundNormal;
	}

	/// <summary>
	/// Detects the level changes. up - down
	/// </summary>
	/// <param name="firstPos">First position.</param>
	/// <param name="lastPos">Last position.</param>
	private void DetectLevelChanges(Vector3 firstPos, Vector3 lastPos) {
		// dist is the local-y rise from the previous ground point to the current one, and the sign
		// of dot against the ground normal picks the type. Moving 1 unit ahead and 0.3 up on flat
		// ground gives a dot of about 0.29 and a dist of 0.3, so LevelUp fires. Dots within ±0.05
		// or rises of 0.2 or less are ignored.
		float dist = CachedTransform.InverseTransformDirection(firstPos).y - CachedTransform.InverseTransformDirection(lastPos).y;
		GroundLevelType type = GroundLevelType.Level;
		Vector3 diff = firstPos - lastPos;
		float dot = Vector3.Dot(LastGroundNormal, diff.normalized);
		
		if(dot < -0.05f) {
			type = GroundLevelType.LevelDown;
		}

		if(dot > 0.05f) {
			type = GroundLevelType.LevelUp;
		}
		
		if(type != GroundLevelType.Level && Mathf.Abs(dist) > 0.2f && GroundLevelChanged != null) {
			GroundLevelChanged(type, dist);
		}
	}

	/// <summary>
	/// Sets ball's position according to lanes found.
	/// </summary>
	private void CalibratePosition() {
		// Needs both lanes. It centres horizontally between them and keeps the height, which
		// AdjustGroundAlignment sets right after.
		if(!RightLane.IsPresent || !LeftLane.IsPresent) {
			return;
		}
		Vector3 targetPos = (RightLane.Hit.point + LeftLane.Hit.point) / 2f;
		targetPos.y = CachedTransform.position.y;
		CachedTransform.position = targetPos;
		TargetPosition = targetPos;
	}

	/// <summary>
	/// Tries to change lane.
	/// </summary>
	/// <returns><c>true</c> if changing lane, <c>false</c> otherwise.</returns>
	/// <param name="side">Side means directon of lane change.</param>
	public bool TryChangeLane(TrackLaneSide side) {

		//Last Index means total lane count(!), so not apply if it can move more.
		if(side == TrackLaneSide.Right && this.CurrentLaneIndex >= this.CurrentLaneCount) {
			// Lane indexes are 1-based. Before any lane name is read, index and count are both 0,
			// so moving right is refused.
			return false;
		}

		if(side == TrackLaneSide.Left && this.CurrentLaneIndex == 1) {
			return false;
		}

		TrackLane lTmp = RightLane;

		if(LeftLane.Side == side) {
			lTmp = LeftLane;
		}

		if(!lTmp.IsPresent) {
			return false;
		}

		// Only records the request; Update applies it on its next pass.
		TargetLane = lTmp;
		ChangingLanes = true;

		return true;
	}

	public void MoveToLane(int laneIndex) {

		// Positive counts move left, so going from lane 3 to lane 1 queues two left changes.
		int changeCount = CurrentLaneIndex - laneIndex;

		StartCoroutine(MoveLanes(changeCount));
	}

	private IEnumerator MoveLanes(int count) {
		if(count == 0) {
			yield break;
		}

		TrackLane lTmp = RightLane;
		if(count > 0) {
			lTmp = LeftLane;
		}

		int changesDone = 0;
		while(changesDone < Mathf.Abs(count)) {
			changesDone++;
			// Refused, as a player's change is, where the lane ray misses or past the outer lane.
			TryChangeLane(lTmp.Side);
			// One change per frame, so each request is consumed by the next Update.
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Sets required speed.
	/// </summary>
	/// <param name="speed">Speed.</param>
	public void SetSpeed(float speed) {
		// Negative speeds become 0.
		Speed = Mathf.Clamp(speed, 0, float.MaxValue);
	}

	/// <summary>
	/// Where player respawn point is not the previos point. Usefull for doing things when player is respawned.
	/// </summary>
	/// <param name="respawnPoint">Respawn point.</param>
	public void InitResurrection(Vector3 respawnPoint) {
		LastPosition = CachedTransform.position = TargetPosition = respawnPoint;
		
		TargetOrtho = LastHitNormal = LastGroundNormal = LastHitPoint = Vector3.zero;
		// Both lanes count as absent until the next cast.
		RightLane.Hit = LeftLane.Hit = default(RaycastHit);
		Speed = 0;
		ChangingLanes = false;
		AnyPointHit = false;
		// One tracking pass at the respawn point. It returns at once if the state is Idle or a
		// reset is in progress.
		Update();
		// Set after that pass so the spawn rotation overrides any lane alignment.
		CachedTransform.rotation = Player.Current.LastSpawnRotation;
		// Stays idle until EndResurrection switches to Searching.
		State = PathFinderState.Idle;
	}

	/// <summary>
	/// Resumes moving at resurrection point.
	/// </summary>
	public void EndResurrection() {
		State = PathFinderState.Searching;
	}
	
	/// <summary>
	/// Initilize this instance when game is initializing.
	/// </summary>
	public void PreInit() {

	}

	/// <summary>
	/// Initializes game.
	/// </summary>
	public void InitializeGame() {
		// TotalDistance is reset only here, not by ResetGame or a respawn.
		this.TotalDistance = 0;
	}

	/// <summary>
	/// Restarts PathFinder when game is restarting.
	/// </summary>
	public void PostInit() {
		State = PathFinderState.Searching;
		IsResetting = false;
	}

	/// <summary>
	/// Prepares PathFinder to restart before reset process or etc.
	/// </summary>
	public void PreReset() {
		State = PathFinderState.Idle;
		// Update does nothing until PostInit clears this.
		IsResetting = true;
	}
	
	/// <summary>
	/// Reset PathFinder
	/// </summary>
	public void ResetGame() {
		// Unlike InitResurrection, this also clears CurrentOrtho.
		CurrentOrtho = TargetOrtho = LastHitNormal = LastGroundNormal = LastHitPoint = Vector3.zero;
		Speed = 0;
		TargetPosition = CachedTransform.position;
		LastPosition = CachedTransform.position;
		LastKnownYPos = 0;
		RightLane.Hit = LeftLane.Hit = default(RaycastHit);
		AnyPointHit = false;
	}
	
	/// <summary>
	/// Complete reset.
	/// </summary>
	public void PostReset() {

	}
}
