using UnityEngine;

/// <summary>
/// Porte l'index de la section pour les events de l'anim de deverrouillage (fissure).
/// </summary>
public class SectionFxEvent : MonoBehaviour
{
	public int m_Index;
}
