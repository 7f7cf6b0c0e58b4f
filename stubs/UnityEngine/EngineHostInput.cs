// Host side of the input, screen and device stand-ins: what a host or a test uses to put touches and
// mouse presses in, set the accelerometer and screen size, and read the URLs the game opened.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // Hooks the engine-rest parts into the frame loop and into Reset().
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void InitRestParts()
        {
            FrameStarting += Input.AdvanceFrame;
            FrameStarting += Animation.AdvanceFrame;
            Resetting += Input.Clear;
            Resetting += Screen.Clear;
            Resetting += Application.Clear;
            Resetting += PlayerPrefs.ClearCache;
            Resetting += Random.Clear;
            Resetting += Animation.Clear;
            Resetting += GUIUtility.Clear;
            Resetting += AndroidJavaObject.Clear;
        }

        /// <summary>Puts a finger down; the next frame shows it as Began.</summary>
        public static void TouchBegin(Vector2 screenPos, int fingerId = 0)
        {
            Input.fingers.RemoveAll(f => f.id == fingerId && f.phase != TouchPhase.Ended);
            Input.fingers.Add(new Input.Finger { id = fingerId, position = screenPos, target = screenPos, phase = TouchPhase.Began });
            Input.mousePositionField = screenPos;
        }

        /// <summary>Moves a finger that is down; the next frame shows it as Moved.</summary>
        public static void TouchMove(Vector2 screenPos, int fingerId = 0)
        {
            Input.Finger f = Input.FindFinger(fingerId);
            if (f == null) return;
            f.target = screenPos;
            f.moved = true;
            Input.mousePositionField = screenPos;
        }

        /// <summary>Lifts a finger; the next frame after it was seen shows it as Ended, then it is gone.</summary>
        public static void TouchEnd(int fingerId = 0)
        {
            Input.Finger f = Input.FindFinger(fingerId);
            if (f != null) f.ended = true;
        }

        /// <summary>A tap: the finger goes down for one frame and comes up on the next (steps two frames).</summary>
        public static void Tap(Vector2 screenPos, int fingerId = 0)
        {
            TouchBegin(screenPos, fingerId);
            Step(1);
            TouchEnd(fingerId);
            Step(1);
        }

        public static void MouseDown(int button = 0) => Input.pendingDown[button] = true;

        public static void MouseUp(int button = 0) => Input.pendingUp[button] = true;

        public static Vector3 MousePosition
        {
            get => Input.mousePositionField;
            set => Input.mousePositionField = value;
        }

        public static Vector3 Acceleration
        {
            get => Input.accelerationField;
            set => Input.accelerationField = value;
        }

        /// <summary>Sets Screen.width/height (default 640×1136, portrait).</summary>
        public static void SetScreenSize(int width, int height)
        {
            Screen.widthField = width;
            Screen.heightField = height;
        }

        /// <summary>Every URL the game passed to Application.OpenURL since the last Reset.</summary>
        public static IReadOnlyList<string> OpenedURLs => Application.openedUrls;
    }
}
