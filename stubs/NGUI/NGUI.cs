// Stand-in for the NGUI user-interface plug-in, which cannot be had here: the widgets keep their
// values, the slider and fill clamp, the grid lays its children out in a row, the listener takes
// clicks and the tweens move and fade. Nothing is drawn; the host's show command prints the values.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width, height, depth;
    public float alpha = 1;
}

public class UISprite : UIWidget
{
    public string spriteName;
    float fill = 1;

    public float fillAmount
    {
        get { return fill; }
        set { fill = Math.Clamp(value, 0f, 1f); }
    }

    /// <summary>
    /// The art is blank, with no atlas to size from, so only the position snaps to whole units.
    /// </summary>
    public void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(MathF.Round(p.x), MathF.Round(p.y), MathF.Round(p.z));
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISlider : MonoBehaviour
{
    float current = 1;

    /// <summary>
    /// Clamped to 0..1.
    /// </summary>
    public float value
    {
        get { return current; }
        set { current = Math.Clamp(value, 0f, 1f); }
    }
}

/// <summary>
/// Lays its active children out in a row, cellWidth apart, on its next Update after repositionNow.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200;
    public bool repositionNow;

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        int i = 0;
        foreach (Transform child in transform.children)
        {
            if (child.gameObject.activeSelf && !child.gameObject.dying) child.localPosition = new Vector3(cellWidth * i++, 0, 0);
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    /// <summary>
    /// Adds the listener to the object once.
    /// </summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
}

/// <summary>
/// Counts from its first Update; before delay nothing moves. Once stops at the end, PingPong swings
/// back and forth, duration seconds each way.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        PingPong
    }

    public Style style = Style.Once;
    public float duration = 1, delay;
    public bool ignoreTimeScale = true;
    float elapsed;
    bool finished;

    void Update()
    {
        if (finished) return;
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (elapsed < delay) return;
        float factor = duration > 0 ? (elapsed - delay) / duration : 1;
        if (style == Style.Once)
        {
            finished = factor >= 1;
            factor = Math.Min(factor, 1);
        }
        else
        {
            factor %= 2;
            if (factor > 1) factor = 2 - factor;
        }
        OnUpdate(factor);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from + (to - from) * factor;
    }
}

/// <summary>
/// Fades the object's widget.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1, to = 1;

    protected override void OnUpdate(float factor)
    {
        GetComponent<UIWidget>().alpha = from + (to - from) * factor;
    }
}
