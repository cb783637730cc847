// Stands in for the MeshModTextGlow UI text effect: a plain component holding the glow settings.
using UnityEngine;

public class MeshModTextGlow : MonoBehaviour
{
	public float m_size;
	public Color m_glowColor;
}
