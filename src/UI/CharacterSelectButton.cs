/*
 * One roster entry: LoadSkin stores the character and shows its portrait, and selecting the entry
 * previews that character on the selection screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class CharacterSelectButton : MonoBehaviour
    {
        public Image profilePicture;
        public GameObject padlock;
        /// <summary>
        /// Set only through LoadSkin, never serialized.
        /// </summary>
        [NonSerialized]
        public HumanBaseData data;

        public void LoadSkin(HumanBaseData data)
        {
            this.data = data;
            profilePicture.sprite = data.profilePicture;
        }

        public void CharacterSelected()
        {
            Main.instance.characterSelect.updateCharSelection(data);
        }
    }
}
