// Stand-in for NGUI (plain, not the UI library): the widgets and tweens that the project calls, as
// plain state that the engine stand-in's text screen shows.
using AnimationOrTween;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";

    internal override string Describe() => "label \"" + text + "\"";
}

public class UISprite : MonoBehaviour
{
    public string spriteName = "";

    public void Invalidate(bool includeChildren)
    {
    }

    internal override string Describe() => "sprite " + spriteName;
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;

    /// <summary>Shown: active in the hierarchy.</summary>
    public bool isVisible => gameObject.activeInHierarchy;

    internal override string Describe() => mainTexture ? $"texture {mainTexture.name} {mainTexture.width}x{mainTexture.height}" : "no texture";
}

public class UITweener : MonoBehaviour
{
    public Direction direction = Direction.Toggle;

    public void Play() => direction = Direction.Forward;

    public void PlayReverse() => direction = Direction.Reverse;

    internal override string Describe() => GetType().Name + " " + direction;
}

public class TweenPosition : UITweener
{
}

public class TweenAlpha : UITweener
{
}

public class UIScrollView : MonoBehaviour
{
}

public class UIGrid : MonoBehaviour
{
}
