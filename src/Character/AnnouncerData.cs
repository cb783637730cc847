/*
 * Editor-creatable asset holding sprite arrays and text arrays for four levels numbered 2 to 5.
 */
using UnityEngine;

namespace Character
{
    [CreateAssetMenu(menuName = "AnnouncerData")]
    public class AnnouncerData : ScriptableObject
    {
        public Sprite[] animLevel2;
        public Sprite[] animLevel3;
        public Sprite[] animLevel4;
        public Sprite[] animLevel5;
        public string[] Level2Text;
        public string[] Level3Text;
        public string[] Level4Text;
        public string[] Level5Text;
    }
}
