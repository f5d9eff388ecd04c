// Stand-in for the NGUI plug-in: UILabel, UISprite, the tweens (UITweener, TweenPosition,
// TweenRotation, TweenScale, TweenAlpha), EventDelegate, SpringPanel, UIEventListener and
// NGUITools.AddChild. Written from the game's calls; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
	public float alpha = 1f;
}

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback call)
	{
		callback = call;
	}

	public void Execute()
	{
		callback();
	}
}

/// <summary>
/// Runs while enabled. A Once tween that ends applies `to`, disables itself and calls onFinished;
/// a Loop tween starts over.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
	}

	public float duration = 1f;
	public Style style = Style.Once;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float factor;

	/// <summary>Back to the start, with `from` applied at once.</summary>
	public void ResetToBeginning()
	{
		factor = 0;
		Sample(0);
	}

	public void AddOnFinished(EventDelegate del)
	{
		onFinished.Add(del);
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		onFinished.Add(new EventDelegate(del));
	}

	protected abstract void Sample(float t);

	void Update()
	{
		factor += duration > 0 ? Time.deltaTime / duration : 1;
		if (factor < 1)
		{
			Sample(factor);
		}
		else if (style == Style.Loop)
		{
			factor -= (int)factor;
			Sample(factor);
		}
		else
		{
			Sample(1);
			enabled = false;
			foreach (EventDelegate del in onFinished.ToArray())
			{
				del.Execute();
			}
		}
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float t)
	{
		transform.localPosition = Vector3.Lerp(from, to, t);
	}
}

/// <summary>from and to are Euler angles.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float t)
	{
		transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, t));
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1, 1, 1), to = new Vector3(1, 1, 1);

	protected override void Sample(float t)
	{
		transform.localScale = Vector3.Lerp(from, to, t);
	}
}

/// <summary>Fades the UILabel on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void Sample(float t)
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null)
		{
			label.alpha = from + (to - from) * t;
		}
	}
}

/// <summary>Moves its object's local position towards the target a little each frame.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 position = Vector3.Lerp(transform.localPosition, target, 1f - (float)System.Math.Exp(-strength * Time.deltaTime));
		Vector3 left = new Vector3(target.x - position.x, target.y - position.y, target.z - position.z);
		if (left.x * left.x + left.y * left.y + left.z * left.z < 0.01f)
		{
			position = target;
			enabled = false;
		}
		transform.localPosition = position;
	}
}

/// <summary>Reached when the host sends "OnPress" (true on press, false on release) to its object.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);

	public BoolDelegate onPress;

	void OnPress(bool isPressed)
	{
		if (onPress != null)
		{
			onPress(gameObject, isPressed);
		}
	}

	public static UIEventListener Get(GameObject go)
	{
		return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
	}
}

public static class NGUITools
{
	/// <summary>An instance of the prefab under parent, its local values reset, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(0, 0, 0);
		go.transform.localRotation = Quaternion.Euler(0, 0, 0);
		go.transform.localScale = new Vector3(1, 1, 1);
		go.layer = parent.layer;
		return go;
	}
}
