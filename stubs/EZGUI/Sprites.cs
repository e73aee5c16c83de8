// Stand-in for EZ GUI (sprites and text): a small working replacement written from this project's callers.
using UnityEngine;

/// <summary>What Copy leaves out. The stand-in has no size, so the flags change nothing.</summary>
public enum ControlCopyFlags
{
	/// <summary>Copy everything.</summary>
	None = 0,
	/// <summary>Leave the size alone.</summary>
	ClearSize = 1
}

/// <summary>A named sprite animation.</summary>
public class TextureAnim
{
	/// <summary>The animation's name.</summary>
	public string name;
}

/// <summary>A sprite: a tint color and a hidden flag.</summary>
public class SpriteRoot : MonoBehaviour
{
	/// <summary>The tint color.</summary>
	public Color color = Color.white;

	bool m_hidden;

	/// <summary>Sets the tint color.</summary>
	public void SetColor(Color c)
	{
		color = c;
	}

	/// <summary>Hides or shows the sprite.</summary>
	public virtual void Hide(bool hide)
	{
		m_hidden = hide;
	}

	/// <summary>True while the sprite is hidden.</summary>
	public bool IsHidden()
	{
		return m_hidden;
	}

	/// <summary>Takes the other sprite's look: its color and hidden state.</summary>
	public virtual void Copy(SpriteRoot s, ControlCopyFlags flags)
	{
		if (s == null)
		{
			return;
		}
		color = s.color;
		m_hidden = s.m_hidden;
	}
}

/// <summary>A plain sprite.</summary>
public class UIAutoSprite : SpriteRoot
{
}

/// <summary>A line of text.</summary>
public class SpriteText : MonoBehaviour
{
	/// <summary>The text color.</summary>
	public Color color = Color.white;

	string m_text = "";

	/// <summary>The text shown.</summary>
	public string Text
	{
		get { return m_text; }
		set { m_text = value ?? ""; }
	}

	/// <summary>Sets the text color.</summary>
	public void SetColor(Color c)
	{
		color = c;
	}
}
