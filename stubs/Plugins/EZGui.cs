// Stand-in for the EZ GUI plug-in: sprites, texts, buttons, slider and scroll list hold their state only (nothing drawn).
using System.Collections.Generic;
using UnityEngine;

public interface IUIObject
{
}

public delegate void EZValueChangedDelegate(IUIObject obj);

public class UIManager : MonoBehaviour
{
	public static UIManager instance;

	void Awake() { instance = this; }

	void OnDestroy() { if (instance == this) instance = null; }
}

public class SpriteText : MonoBehaviour
{
	public string text = "";

	public string Text
	{
		get { return text; }
		set { text = value; }
	}
}

// Base des sprites : taille. Rien n'est dessine : camera, cache et animations ne sont pas lus
public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;

	public void SetCamera(Camera c) { }

	public void Hide(bool tf) { }
}

public class PackedSprite : SpriteRoot
{
	public void PlayAnim(string name) { }

	public void PlayAnim(int index) { }

	public void DoAnim(int index) { }
}

public class AutoSpriteControlBase : SpriteRoot, IUIObject
{
	public string text = "";

	public string Text
	{
		get { return text; }
		set { text = value; }
	}
}

// L'etat du bouton n'est pas lu
public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, DISABLED = 3 }

	public void SetControlState(CONTROL_STATE s) { }

	public void SetState(int i) { }

	public bool controlIsEnabled { set { } }
}

// Valeur 0..1 ; les delegues sont appeles quand la valeur change
public class UISlider : AutoSpriteControlBase
{
	public float defaultValue;
	protected float m_Value;
	protected EZValueChangedDelegate m_ChangeDelegate;

	void Start() { m_Value = Mathf.Clamp01(defaultValue); }

	public float Value
	{
		get { return m_Value; }
		set
		{
			float l_New = Mathf.Clamp01(value);
			if (l_New == m_Value) return;
			m_Value = l_New;
			if (m_ChangeDelegate != null) m_ChangeDelegate(this);
		}
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del) { m_ChangeDelegate += del; }
	public void RemoveValueChangedDelegate(EZValueChangedDelegate del) { m_ChangeDelegate -= del; }
}

// Liste d'objets ranges sous la liste
public class UIScrollList : MonoBehaviour, IUIObject
{
	protected List<GameObject> m_Items = new List<GameObject>();

	public int Count { get { return m_Items.Count; } }

	public GameObject GetItem(int index) { return m_Items[index]; }

	public void AddItem(GameObject item)
	{
		item.transform.parent = transform;
		m_Items.Add(item);
	}

	public void ClearList(bool destroy)
	{
		// les appelants detruisent toujours les objets
		foreach (GameObject l_Item in m_Items)
			if (l_Item != null) Destroy(l_Item);
		m_Items.Clear();
	}

	public void ScrollToItem(int index, float scrollTime) { }
}
