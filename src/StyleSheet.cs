using UnityEngine;

/// <summary>
/// Place un element d'UI sur l'ecran de sa camera selon des marges en pourcentage de l'ecran.
/// La marge gauche (basse) compte depuis le bord gauche (bas) ; la droite (haute) compte depuis l'autre
/// bord quand elle est seule donnee sur son axe.
/// </summary>
public class StyleSheet : MonoBehaviour
{
	public enum displayType
	{
		normal
	}

	public Camera CameraSheet;
	public displayType display;
	/// <summary>
	/// Distance a la camera.
	/// </summary>
	public float zIndex;
	public float margin_left;
	public float margin_right;
	public float margin_bottom;
	public float margin_top;
	/// <summary>
	/// Largeur en pourcentage de l'ecran (garde pour le texte, rien n'est dessine).
	/// </summary>
	public float width;

	private float m_LastLeft, m_LastRight, m_LastBottom, m_LastTop;

	/// <summary>
	/// Vrai une fois l'element place au moins une fois.
	/// </summary>
	public bool DisplayComplete { get; private set; }

	void Start()
	{
		Display();
	}

	// On replace seulement quand les marges changent : un script qui bouge le transform lui-meme garde la main
	void Update()
	{
		if (m_LastLeft != margin_left || m_LastRight != margin_right || m_LastBottom != margin_bottom || m_LastTop != margin_top)
			Display();
	}

	private void Display()
	{
		m_LastLeft = margin_left; m_LastRight = margin_right; m_LastBottom = margin_bottom; m_LastTop = margin_top;
		transform.position = GetButtonPosWithMargin(CameraSheet, display, zIndex, margin_left / 100f, margin_right / 100f, margin_bottom / 100f, margin_top / 100f);
		DisplayComplete = true;
	}

	/// <summary>
	/// Donne la camera a cette feuille et a toutes celles des enfants, puis les replace.
	/// </summary>
	public void SetCameraRecursivly(Camera i_Camera)
	{
		foreach (StyleSheet l_Sheet in GetComponentsInChildren<StyleSheet>(true))
		{
			l_Sheet.CameraSheet = i_Camera;
			l_Sheet.Display();
		}
	}

	/// <summary>
	/// Position monde d'un point aux marges donnees (fractions de l'ecran) devant la camera.
	/// Sans camera, la position ecran est rendue telle quelle.
	/// </summary>
	public static Vector3 GetButtonPosWithMargin(Camera i_Camera, displayType i_Display, float i_ZIndex, float i_Left, float i_Right, float i_Bottom, float i_Top)
	{
		float l_X = (i_Left == 0f && i_Right != 0f) ? 1f - i_Right : i_Left;
		float l_Y = (i_Bottom == 0f && i_Top != 0f) ? 1f - i_Top : i_Bottom;
		Vector3 l_ScreenPos = new Vector3(l_X * Screen.width, l_Y * Screen.height, i_ZIndex);

		if (i_Camera == null)
			return l_ScreenPos;

		return i_Camera.ScreenToWorldPoint(l_ScreenPos);
	}
}
