/*
 * Keeps a UI Text's font, outline glow and string in step with the active language, running
 * updateText again on each languangeUpdatedEvent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Localization{
	public class LocalizedText : MonoBehaviour {
		private Text textObject;
		[SerializeField]string id;

		void Start () {
			textObject = GetComponent<Text>();
			LanguangeManager.instance.languangeUpdatedEvent.AddListener(updateText);

			// hack for multiple scene update
			if(LanguangeManager.ActiveLanguange != null){
				updateText();
			}
		}

		void updateText(){
			if(textObject.font != LanguangeManager.currentFont())
				textObject.font = LanguangeManager.currentFont();

            MeshModTextGlow script = GetComponent<MeshModTextGlow>();

            // The glow component and outline material are added only once; a language without the
            // outline removes the glow and clears the material.
            if (LanguangeManager.ActiveLanguange.outlineShader) {
                if (script == null) {
                    
                    script = gameObject.AddComponent<MeshModTextGlow>();
                    script.m_size = 2.0f;
                    script.m_glowColor = Color.black;

                    textObject.material = LanguangeManager.OutlineMaterial();
                }
            } else {
                if (script != null) {
                    Destroy(script);
                }
                textObject.material = null;
            }

			// An empty id updates only the font and material and leaves the text as it is.
			if(!string.IsNullOrEmpty(id)){
				textObject.text = LanguangeManager.getTranslation(id);
			}
	    }
	}
}
