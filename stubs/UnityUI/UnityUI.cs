// Stand-in for Unity UI (UnityEngine.UI and UnityEngine.EventSystems): graphics hold their values, a Button runs
// onClick when pressed while it is interactable and an EventSystem is enabled; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }

        void OnEnable() { systems.Add(this); }
        void OnDisable() { systems.Remove(this); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget { get; set; } = true;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        public void SetNativeSize()
        {
            var rt = transform as RectTransform;
            // Uses the sprite's pixel size directly and leaves the anchors alone; Unity divides by
            // the sprite's pixels per unit relative to the canvas and sets anchorMax to anchorMin.
            if (sprite != null && rt != null) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public struct ColorBlock
    {
        public Color disabledColor { get; set; }

        public static ColorBlock defaultColorBlock
        {
            // Only disabledColor is set; the other colours stay all zero, while Unity's default
            // block also fills the normal, highlighted and pressed colours, the colour multiplier
            // and the fade duration.
            get { return new ColorBlock { disabledColor = new Color(0.78431f, 0.78431f, 0.78431f, 0.5f) }; }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // What a click through the EventSystem does; the player's "click" command calls it.
        internal void Press()
        {
            if (EventSystem.current == null || !IsActive() || !interactable) return;
            onClick.Invoke();
        }
    }
}
