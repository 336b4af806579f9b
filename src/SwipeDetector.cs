/*
 * Turns raw touches into tap, hold and vertical swipe events raised through MobileInputDetected.
 * Update keeps a TouchData record per finger id and fires a hold once a finger stays put past
 * LongTapDuration. On release it classifies the movement: shorter than the DPI-adjusted minimum on
 * both axes is a tap, steep enough is an up or down swipe, and anything else is dropped. Taps and
 * holds get a left or right direction from tap zones around the player's screen x position, and
 * all state clears whenever no finger touches.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwipeDetector : FoxBase {

    /// <summary>
    /// Swipes use Up or Down; taps and holds use Left, Right or None from the tap zones, and this
    /// class never produces LongSwipe.
    /// </summary>
    public enum Direction { None = 0, Up = 1, Down = 2, Right = 3, Left = 4 }
    public enum EventType { Tap = 0, Hold = 1, Swipe = 2, LongSwipe = 3 }

    public Transform Player;
    public Camera GameCam;

    public InputSettings Settings;

    public GUIStyle DebugMessageStyle;
    public GUISkin DebugSkin;

    public delegate void MobileInputDetectedHandler(object sender, MobileInputEvent e);
    public event MobileInputDetectedHandler MobileInputDetected;

    private static SwipeDetector _Current;

    /// <summary>
    /// Player's horizontal screen position in pixels, the split point between the two tap zones.
    /// </summary>
    private float ObjectCenter {
        get {
            return GameCam.WorldToScreenPoint(Player.position).x;
        }
    }

    /// <summary>
    /// GUI-space rect (origin top left) from the left edge to the margin left of the player.
    /// Example: width 1000, TapZoneMinPercentage 10, CenterMargin 20 and the player at 500 give
    /// width 480, clamped into 100..860.
    /// </summary>
    private Rect TapZoneLeft {
        get {
            float x = 0;
            float width = ObjectCenter - this.Settings.CenterMargin;
            width = Mathf.Clamp(width, (this.Settings.TapZoneMinPercentage * (float)Screen.width / 100), Screen.width - this.Settings.TapZoneMinPercentage * (float)Screen.width / 100 - this.Settings.CenterMargin * 2);
            float height = (float)Screen.height * (this.Settings.TapZoneLeftPercentages.height / 100);
            float y = (float)Screen.height * (this.Settings.TapZoneLeftPercentages.y / 100);
            return new Rect(x, y, width, height);
        }
    }

    /// <summary>
    /// Starts the margin right of the player and runs to the right edge; with the same numbers x is
    /// 520, clamped into 140..900, and the width is 480. Height and y come from
    /// TapZoneRightPercentages, so it can be shorter than the left zone.
    /// </summary>
    private Rect TapZoneRight {
        get {
            float x = ObjectCenter + this.Settings.CenterMargin;
            x = Mathf.Clamp(x, (this.Settings.TapZoneMinPercentage * (float)Screen.width / 100) + this.Settings.CenterMargin*2, Screen.width - this.Settings.TapZoneMinPercentage * (float)Screen.width / 100);
            float width = Screen.width - x;
            float height = (float)Screen.height * (this.Settings.TapZoneRightPercentages.height / 100);
            float y = (float)Screen.height * (this.Settings.TapZoneRightPercentages.y / 100);
            return new Rect(x, y, width, height);
        }
    }

    /// <summary>
    /// Finger id of the latest touch to begin, or -1 with no touches.
    /// </summary>
    public int CurrentFingerIndex {
        get; set;
    }

    /// <summary>
    /// Incremented on Began and decremented on Ended only.
    /// </summary>
    private int NumberOfFingersDown {
        get; set; 
    }

    public static SwipeDetector Current {
        get {
            if (_Current == null) {
                _Current = GetObject<SwipeDetector>();
            }
            return _Current;
        }
    }

    void Start() {
        // Replaces the serialized settings with what Load returns for them.
        this.Settings = this.Settings.Load<InputSettings>(this.Settings);
        ActiveTouches = new Dictionary<int, TouchData>();
    }

    private Dictionary<int, TouchData> ActiveTouches { get; set; }

    public class TouchData {
        public float StartTime {
            get; set;
        }
        public Vector2 StartPos {
            get; set;
        }
        /// <summary>
        /// Cleared once a tap or swipe is reported.
        /// </summary>
        public bool CouldBeSwipe {
            get; set;
        }
        /// <summary>
        /// Makes the hold fire at most once per press and suppresses the tap or swipe on release.
        /// </summary>
        public bool LongHoldFired {
            get; set;
        }
    }

    void Update() {
        // Records, counts and the current index reset together, so any touch seen afterwards
        // starts with a fresh record.
        if (Input.touchCount == 0) {
            CurrentFingerIndex = -1;
            NumberOfFingersDown = 0;
            ActiveTouches.Clear();
            return;    // Don't do anything if there is no touch.
        }

        float difX = 0, difY = 0, absDifX = 0, absDifY = 0, currDuration = 0, angle = 0, absAngle = 0;
        foreach (Touch touch in Input.touches) {
            TouchData currentTouch;
            // Records are created for any phase, so a finger whose Began was missed still gets one
            // with zeroed start values.
            if(!ActiveTouches.TryGetValue(touch.fingerId, out currentTouch)) {
                currentTouch = new TouchData();
                ActiveTouches.Add(touch.fingerId, currentTouch);
            }
            switch (touch.phase) {
                case TouchPhase.Began: //ON FIRST TOUCH DOWN
                    currentTouch.CouldBeSwipe = true;
                    currentTouch.LongHoldFired = false;
                    //START POINT OF SWIPE
                    currentTouch.StartPos = touch.position;
                    //SET DURATION
                    currentTouch.StartTime = Time.time;
                    
                    CurrentFingerIndex = touch.fingerId;

                    NumberOfFingersDown += 1;

                    break;

                case TouchPhase.Stationary: //WAITING TOUCH
                    currDuration = Time.time - currentTouch.StartTime;
                    // Movement is rounded to whole pixels and only exactly zero counts as holding
                    // still; only Stationary phases are checked, so Moved frames never fire a
                    // hold.
                    float stationaryDif = Mathf.Round((currentTouch.StartPos - touch.position).magnitude);
                    if (!currentTouch.LongHoldFired && currDuration > this.Settings.LongTapDuration && stationaryDif == 0) {
                        var evt = new MobileInputEvent(EventType.Hold, Direction.None, 0, currentTouch.StartPos, currDuration);
                        var evtPos = ConvertToGUISpace(touch.position);
                        // The right zone is tested first; a point in neither zone keeps
                        // Direction.None.
                        if (this.TapZoneRight.Contains(evtPos)) {
                            evt.SetDirection(Direction.Right);
                        }
                        else if (this.TapZoneLeft.Contains(evtPos)) {
                            evt.SetDirection(Direction.Left);
                        }
                        if (MobileInputDetected != null) MobileInputDetected(this, evt);

                        currentTouch.LongHoldFired = true;
                    }
                    break;

                case TouchPhase.Ended: //ON FINGER UP
                    NumberOfFingersDown -= 1;
                    // A release after a hold or an already reported gesture produces nothing more.
                    if (currentTouch.LongHoldFired || !currentTouch.CouldBeSwipe) {
                        break;
                    }
                    //SWIPE ENDPOINT
                    Vector2 endPos = touch.position;

                    //SET DURATION
                    currDuration = Time.time - currentTouch.StartTime;

                    //SWIPE DISTANCES VALUES
                    difX = endPos.x - currentTouch.StartPos.x;
                    difY = endPos.y - currentTouch.StartPos.y;
                    absDifX = Mathf.Abs(difX);
                    absDifY = Mathf.Abs(difY);

                    //SWIPE CALCULATIONS
                    angle = Mathf.Atan(difY / difX) * Mathf.Rad2Deg;
                    absAngle = Mathf.Abs(angle);
                    // Reported as ScreenPercentage: 300 pixels on a 1500 pixel tall screen gives
                    // 20.
                    float swipeLengthVertPercentage = absDifY / Screen.height * 100;

                    //TRY INTERPRET IT AS TAP, IF NOT RECOGNIZED AS SWIPE
                    if (absDifX < this.Settings.AdjustedMinSwipeLengths.x && absDifY < this.Settings.AdjustedMinSwipeLengths.y) {
                        var evt = new MobileInputEvent(EventType.Tap, Direction.None, 0, currentTouch.StartPos, endPos, currDuration);
                        var evtPos = ConvertToGUISpace(touch.position);
                        if (this.TapZoneRight.Contains(evtPos)) {
                            evt.SetDirection(Direction.Right);
                        }
                        else if (this.TapZoneLeft.Contains(evtPos)) {
                            evt.SetDirection(Direction.Left);
                        }
                        if (MobileInputDetected != null )MobileInputDetected(this, evt);
                    }
                    //IF SWIPE IS VERTICAL ENOUGH TO COUNT AS SWIPE
                    else if (absAngle >= this.Settings.MinVerticalSwipeAngle) {
                        // Screen y grows upward, so a negative difY means the finger moved down.
                        Direction dir = difY < 0 ? Direction.Down : Direction.Up;
                        if (MobileInputDetected != null) MobileInputDetected(this, new MobileInputEvent(EventType.Swipe, dir, swipeLengthVertPercentage, currentTouch.StartPos, endPos, currDuration));

                    }
                    else {
                        // Mostly horizontal moves leave the record in place with CouldBeSwipe
                        // still set.
                        break;
                    }

                    currentTouch.CouldBeSwipe = false;
                    ActiveTouches.Remove(touch.fingerId);
                    break;
            }
        }
    }


    /// <summary>
    /// Flips y between screen space (origin bottom left) and GUI space (origin top left); the same
    /// call converts back.
    /// </summary>
    public static Vector2 ConvertToGUISpace(Vector2 pos) {
        pos.y = Screen.height - pos.y;
        return pos;
    }

}

/// <summary>
/// Value type describing one detected gesture, with positions in screen pixels.
/// </summary>
public struct MobileInputEvent {
    /// <summary>
    /// Used for holds: end equals start, so Translation and Length are zero.
    /// </summary>
    public MobileInputEvent(SwipeDetector.EventType type, SwipeDetector.Direction dir, float length, Vector2 start, float duration) : this(type, dir, length, start, start, duration) {

    }

    public MobileInputEvent(SwipeDetector.EventType type, SwipeDetector.Direction dir, float length, Vector2 start, Vector2 end, float duration) : this() {
        this.Type = type;
        this.ScreenPercentage = length;
        this.Direction = dir;
        this.Duration = duration;
        this.StartPosition = start;
        this.EndPosition = end;
    }

    public SwipeDetector.EventType Type {
        get;
        private set;
    }

    public SwipeDetector.Direction Direction {
        get;
        private set;
    }

    /// <summary>
    /// Vertical swipe length as a percentage of screen height; 0 for taps and holds.
    /// </summary>
    public float ScreenPercentage {
        get;
        set;
    }

    public Vector2 StartPosition {
        get;
        set;
    }

    public Vector2 EndPosition {
        get;
        set;
    }

    public float Duration {
        get;
        set;
    }

    /// <summary>
    /// Pixel distance between start and end, unlike ScreenPercentage.
    /// </summary>
    public float Length {
        get {
            return this.Translation.magnitude;
        }
    }

    /// <summary>
    /// As this is a struct, only the copy it is called on changes; the detector calls it on its
    /// local event before raising it.
    /// </summary>
    public void SetDirection(SwipeDetector.Direction dir) {
        this.Direction = dir;
    }

    public Vector2 Translation {
        get {
            return this.EndPosition - this.StartPosition;
        }
    }

    public Vector2 StartGUIPosition {
        get {
            return SwipeDetector.ConvertToGUISpace(this.StartPosition);
        }
    }

    public Vector2 EndGUIPosition {
        get {
            return SwipeDetector.ConvertToGUISpace(this.EndPosition);
        }
    }
}
