// Stand-in for NGUI 3.7 (Tasharen): widgets, panels and value controls. Nothing is drawn; they hold their values.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	[field: SerializeField] public Color color { get; set; } = Color.white;
	[field: SerializeField] public int width { get; set; } = 100;
	[field: SerializeField] public int height { get; set; } = 100;
	[field: SerializeField] public int depth { get; set; }
}

public abstract class UIBasicSprite : UIWidget {
	[field: SerializeField] public float fillAmount { get; set; } = 1f;
}

public class UISprite : UIBasicSprite {
	[field: SerializeField] public UIAtlas atlas { get; set; }
	[field: SerializeField] public string spriteName { get; set; } = "";
}

public class UITexture : UIBasicSprite {
	[field: SerializeField] public Texture mainTexture { get; set; }
}

public class UILabel : UIWidget {
	[SerializeField] string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
	[field: SerializeField] public int fontSize { get; set; } = 16;
	[field: SerializeField] public Object ambigiousFont { get; set; }
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }

public class UIRoot : MonoBehaviour { }

public class UIPanel : MonoBehaviour {
	[field: SerializeField] public int depth { get; set; }

	// The panel is not clipped, so its area is the screen, centred on the panel (NGUIMath.ConstrainRect).
	public virtual Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max) {
		float w = Screen.width * 0.5f, h = Screen.height * 0.5f, x0 = -w, x1 = w, y0 = -h, y1 = h, ox = 0f, oy = 0f;
		float dx = max.x - min.x - 2f * w, dy = max.y - min.y - 2f * h;
		if (dx > 0f) { x0 -= dx; x1 += dx; }
		if (dy > 0f) { y0 -= dy; y1 += dy; }
		if (min.x < x0) ox += x0 - min.x;
		if (max.x > x1) ox -= max.x - x1;
		if (min.y < y0) oy += y0 - min.y;
		if (max.y > y1) oy -= max.y - y1;
		return new Vector3(ox, oy, 0f);
	}
}

public class UIProgressBar : MonoBehaviour {
	[SerializeField] float mValue = 1f;
	/// <summary>
	/// The setter only clamps and stores the value. NGUI's setter also runs the onChange delegates
	/// when the value changes.
	/// </summary>
	public float value { get { return mValue; } set { mValue = Mathf.Clamp(value, 0f, 1f); } }
}

public class UISlider : UIProgressBar { }

public class UIToggle : MonoBehaviour {
	/// <summary>
	/// This is a plain flag. NGUI's setter also runs onChange and turns off the other toggles of
	/// its group.
	/// </summary>
	[field: SerializeField] public bool value { get; set; }
}

public class UIInput : MonoBehaviour {
	[field: SerializeField] public string text { get; set; } = "";
}
