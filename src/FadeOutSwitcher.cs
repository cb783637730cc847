/*
 * Temporarily swaps one renderer's material, or a list of renderers' materials, to substitute
 * materials while SwapAlpha keeps being called, and puts the saved originals back about one second
 * after the last call. SwapAlpha saves the originals on first use, applies the substitutes, resets
 * a countdown and enables the component. Update then counts the timer down and, once it reaches
 * zero, restores the originals and disables itself. Start begins disabled and removes the
 * component when the references the chosen mode needs are missing.
 */
using UnityEngine;

public class FadeOutSwitcher : MonoBehaviour {
	[SerializeField]
	private bool m_isMultiple;

	[SerializeField]
	private Material m_alphaMaterial;

	[SerializeField]
	private Renderer m_alphaRenderer;

	private Material m_originalMaterial;

	[SerializeField]
	private Material[] m_alphaMaterials;

	[SerializeField]
	private Renderer[] m_alphaRenderers;

	private Material[] m_originalMaterials;

	/// <summary>
	/// Seconds left before the originals are restored; zero or below means no swap is active.
	/// </summary>
	private float m_alphaDuration;

	public void SwapAlpha(){
		// Materials are only swapped when no swap is active; calls during an active swap just
		// refresh the one-second timer.
		if (m_alphaDuration <= 0) {
			if (m_isMultiple) {
				// Originals are captured only once, so a later swap cannot overwrite them with the
				// substitutes.
				if (m_originalMaterials == null) {
					m_originalMaterials = new Material[m_alphaRenderers.Length];
					for (int i = 0; i < m_alphaRenderers.Length; i++) {
						m_originalMaterials [i] = m_alphaRenderers [i].material;
					}
				}

				for (int i = 0; i < m_alphaRenderers.Length; i++) {
					// Min clamps the index so extra renderers reuse the last substitute: with 3
					// renderers and 2 materials, renderer 2 gets material 1.
					m_alphaRenderers [i].material = m_alphaMaterials [Mathf.Min (i, m_alphaMaterials.Length - 1)];
				}
			} else {
				if (m_originalMaterial == null) {
					m_originalMaterial = m_alphaRenderer.material;
				}

				m_alphaRenderer.material = m_alphaMaterial;
			}
		}
		m_alphaDuration = 1;
		enabled = true;
	}

	void Start () {
		// Stays idle until SwapAlpha enables it.
		enabled = false;

		if (m_alphaRenderer == null) {
			m_alphaRenderer = GetComponent<MeshRenderer> ();
		}

		if (m_isMultiple) {
			if (m_alphaRenderers.Length == 0 || m_alphaMaterials.Length == 0) {
				Destroy (this);
			}
		} else {
			if (m_alphaRenderer == null || m_alphaMaterial == null) {
				Destroy (this);
			}
		}
	}

	void Update () {
		if (m_alphaDuration <= 0) {
			if (m_isMultiple) {
				for (int i = 0; i < m_alphaRenderers.Length; i++) {
					Renderer cr = m_alphaRenderers [i];
					if (cr != null) {
						cr.material = m_originalMaterials [i];
					}
				}
			} else {
				if (m_alphaRenderer == null || m_originalMaterial == null) {
					Destroy (this);
					return;
				}

				m_alphaRenderer.material = m_originalMaterial;
			}

			enabled = false;
		} else {
			// Counts down by frame time, so restoring happens on the first frame after about one
			// second has passed.
			m_alphaDuration -= Time.deltaTime;
		}
	}
}
