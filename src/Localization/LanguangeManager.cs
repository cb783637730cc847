/*
 * Scene singleton that chooses the active language, fills dict with its keys and raises
 * languangeUpdatedEvent so listeners refresh. Init picks the entry matching
 * GameData.currentLanguange; ToggleLanguange cycles through languangeList. The static accessors
 * all go through instance. activeLanguange is unset until Init or ToggleLanguange runs, so
 * ActiveLanguange returns null before then.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Localization{
	public class LanguangeManager : MonoBehaviour {
		private static LanguangeManager _instance;
		private Dictionary<string, string> dict = new Dictionary<string, string>();
		private LanguangeData activeLanguange;
	    
		[SerializeField]ResourceMaterial outlineMaterial; 
		[SerializeField]LanguangeData[] languangeList;
		public UnityEvent languangeUpdatedEvent;
		private int languangeActiveQueue;

	    void Awake() {
	        // The instance is only claimed while no language is active, that is, before Init has
	        // run on it.
	        if (activeLanguange == null) {
	            _instance = this;
	        }
	    }
	    
		public static LanguangeManager instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<LanguangeManager>();
				}
				return _instance;
			}
		}

		[ContextMenu("update languange")]
		void updateLanguange(){
			languangeUpdatedEvent.Invoke();
		}

		public void Init () {
			for(int i=0 ; i<languangeList.Length ; ++i){
				LanguangeData lData = languangeList[i];
				if(lData.languange == Data.GameData.currentLanguange){
					// With no match the index is unchanged, so the first Init falls back to entry
					// 0.
					languangeActiveQueue = i;
					break;
				}
			}
			InitializeLanguange();
		}

		/// <summary>
		/// dict is cleared first, so keys missing from the new language do not keep the old text.
		/// </summary>
		void InitializeLanguange(){
			activeLanguange = languangeList[languangeActiveQueue];
			dict.Clear();
			activeLanguange.init(dict);
			languangeUpdatedEvent.Invoke();
		}

		public void ToggleLanguange(){
			// Wraps around: with 3 languages, index 2 goes to 0.
			languangeActiveQueue = (languangeActiveQueue + 1) % languangeList.Length;
			InitializeLanguange();
		}
	    
		public static LanguangeData ActiveLanguange{
			get{
				return instance.activeLanguange;
			}
		}

        public static Material OutlineMaterial(){
            // Loaded through ResourceMaterial.Get, which keeps the material after the first load.
            return instance.outlineMaterial.Get();
        }
	    
		public static Font currentFont(){
			return instance.activeLanguange.defaultFont;
		}

		#region STATIC METHOD

		public static string getTranslation(string key){
			return instance.activeLanguange.getTranslation(instance.dict, key);
		}
		
		public static string getTranslation(string key, object arg){
			return instance.activeLanguange.getTranslation(instance.dict, key, arg);
		}

		public static string getTranslation(string key, params object[] args){
			return instance.activeLanguange.getTranslation(instance.dict, key, args);
		}
    
		#endregion
	}
}
