// Stand-in for NGUI's widgets and containers (UIRect, UIWidget, UISprite, UILabel, UITexture, UIPanel, UIRoot,
// UIAnchor, UICamera): they hold the values the game sets and reads; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public float relative;
        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    Color mColor = Color.white;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
    public int depth { get; set; }
    public Vector2 localSize { get { return new Vector2(width, height); } }

    // Sizes come from atlases, which are not loaded here, so the widget keeps its size.
    public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
    float mFill = 1f;

    public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture { get; set; }
}

public class UILabel : UIWidget
{
    string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get; set; }
    public Vector2 clipSoftness { get; set; }

    // Clipping only affects drawing.
    public void SetRect(float x, float y, float width, float height) { }
}

public class UIRoot : MonoBehaviour
{
    public int minimumHeight;
    public int maximumHeight;
}

public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset = Vector2.zero;
}

// The player's input commands do UICamera's work (sending OnClick/OnPress to the touched object).
public class UICamera : MonoBehaviour
{
}
