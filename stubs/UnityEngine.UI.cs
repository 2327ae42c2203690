// Stand-in for Unity's UI (not Unity's code): RectTransform, Text, Image, Button with onClick, and the
// EventSystem that tells whether a touch lands on an active UI element.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// The element's rectangle in screen pixels (origin bottom-left). An empty one catches no touch.
    /// </summary>
    public class RectTransform : Component
    {
        public Rect rect;

        /// <summary>
        /// The rectangle's corners in the world, seen through the main camera: bottom-left, top-left,
        /// top-right, bottom-right.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Camera cam = Camera.main;
            fourCornersArray[0] = cam.ScreenToWorldPoint(new Vector3(rect.x, rect.y, 0));
            fourCornersArray[1] = cam.ScreenToWorldPoint(new Vector3(rect.x, rect.y + rect.height, 0));
            fourCornersArray[2] = cam.ScreenToWorldPoint(new Vector3(rect.x + rect.width, rect.y + rect.height, 0));
            fourCornersArray[3] = cam.ScreenToWorldPoint(new Vector3(rect.x + rect.width, rect.y, 0));
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
            {
                a();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>(); }
        }
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>
        /// True when the touch lands inside an active UI element's rectangle.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            foreach (Touch t in Input.touches)
            {
                if (t.fingerId != pointerId)
                {
                    continue;
                }
                foreach (GameObject go in Host.Objects)
                {
                    RectTransform rt = go.GetComponent<RectTransform>();
                    if (null != rt && go.activeInHierarchy && rt.rect.Contains(t.position))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
