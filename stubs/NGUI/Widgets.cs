// Stand-in for NGUI: widgets, buttons, toggles, popup lists, inputs, the progress bar and the tweener components; they hold their state.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	float rectAlpha = 1f;
	public virtual float alpha { get { return rectAlpha; } set { rectAlpha = value; } }
	public Transform cachedTransform { get { return transform; } }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100, height = 100;
	public override float alpha { get { return color.a; } set { color.a = value; } }
	/// <summary>
	/// The empty body leaves the widget unchanged, unlike NGUI, which snaps it to whole pixels.
	/// </summary>
	public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget { public float fillAmount = 1f; }
public class UISprite : UIBasicSprite { public string spriteName; }
public class UITexture : UIBasicSprite { public Texture mainTexture; }
public class UILabel : UIWidget { public string text = ""; public Color effectColor = Color.black; }
public class UIPanel : UIRect { public bool widgetsAreStatic; }
/// <summary>
/// A plain field here; NGUI clamps the value to 0..1 and raises its change event.
/// </summary>
public class UIProgressBar : MonoBehaviour { public float value; }

public class UIButtonColor : MonoBehaviour
{
	bool buttonEnabled = true;
	public virtual bool isEnabled { get { return buttonEnabled; } set { buttonEnabled = value; } }
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public string normalSprite;
}

public class UIButtonScale : MonoBehaviour { }

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public bool value;
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public UILabel textLabel;
	string selection;
	public string value { get { return selection; } set { Set(value); } }

	// As NGUI's popup does, the label it is linked to shows the localized choice.
	public void Set(string value, bool notify = true)
	{
		selection = value;
		if (textLabel != null) textLabel.text = Localization.Get(value);
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public string value = "";
}

public abstract class UITweener : MonoBehaviour { }
public class TweenAlpha : UITweener { }
public class TweenPosition : UITweener { }
public class TweenRotation : UITweener { }
public class TweenScale : UITweener { }
