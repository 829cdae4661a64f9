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

// Base des sprites : taille, camera de rendu, cache
public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Camera renderCamera;
	protected bool m_Hidden;

	public void SetCamera(Camera c) { renderCamera = c; }

	public void Hide(bool tf)
	{
		m_Hidden = tf;
		Renderer l_Renderer = GetComponent<Renderer>();
		if (l_Renderer != null) l_Renderer.enabled = !tf;
	}

	public bool IsHidden() { return m_Hidden; }
}

// Retient l'animation jouee (par nom ou par index)
public class PackedSprite : SpriteRoot
{
	public string m_CurAnim = "";
	public List<string> m_AnimsPlayed = new List<string>();

	public void PlayAnim(string name)
	{
		m_CurAnim = name;
		m_AnimsPlayed.Add(name);
	}

	public void PlayAnim(int index) { PlayAnim(index.ToString()); }

	public void DoAnim(int index) { PlayAnim(index.ToString()); }
}

public class AutoSpriteControlBase : SpriteRoot, IUIObject
{
	public string text = "";
	protected bool m_ControlIsEnabled = true;

	public virtual string Text
	{
		get { return text; }
		set { text = value; }
	}

	public virtual bool controlIsEnabled
	{
		get { return m_ControlIsEnabled; }
		set { m_ControlIsEnabled = value; }
	}
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	public CONTROL_STATE controlState = CONTROL_STATE.NORMAL;

	public void SetControlState(CONTROL_STATE s) { controlState = s; }

	public void SetState(int i) { controlState = (CONTROL_STATE)i; }

	public override bool controlIsEnabled
	{
		get { return m_ControlIsEnabled; }
		set
		{
			m_ControlIsEnabled = value;
			controlState = value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED;
		}
	}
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
}

// Liste d'objets ranges sous la liste
public class UIScrollList : MonoBehaviour, IUIObject
{
	protected List<GameObject> m_Items = new List<GameObject>();
	public int m_ScrolledTo;

	public int Count { get { return m_Items.Count; } }

	public GameObject GetItem(int index) { return m_Items[index]; }

	public void AddItem(GameObject item)
	{
		item.transform.parent = transform;
		m_Items.Add(item);
	}

	public void ClearList(bool destroy)
	{
		if (destroy)
			foreach (GameObject l_Item in m_Items)
				if (l_Item != null) Destroy(l_Item);
		m_Items.Clear();
	}

	public void ScrollToItem(int index, float scrollTime) { m_ScrolledTo = index; }
}
