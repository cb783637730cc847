/*
 * Stores one language as an asset: its font, outline flag, icon and a serialized list of ID/value
 * keys. parseJson rebuilds that list from a JSON object's "keys" array. init merges the list into
 * a dictionary shared by the caller. The getTranslation overloads look a key up in that dictionary
 * and format it, or return the key in brackets when it is missing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Localization{
	[CreateAssetMenu(menuName="Languange Data")]
	public class LanguangeData : ScriptableObject {
		public Font defaultFont;
        public bool outlineShader;
		public string languange;
		public string author;
		public Sprite languangeIcon;

		[SerializeField,HideInInspector]LanguangeKey[] keys;

		public void init(Dictionary<string, string> dict){
			for(int i=0 ; i<keys.Length ; ++i){
				string key = keys[i].ID;

				// An existing entry is overwritten, so when IDs repeat the last value wins.
				if(dict.ContainsKey(key)){ // overwrite
					dict[key] = keys[i].Value;
				}
				else {
					dict.Add(key, keys[i].Value);
				}
			}
		}

		public void sortKeys(){
			if(keys == null)
				return;
			List<LanguangeKey> temporaryKeys = new List<LanguangeKey>();
			temporaryKeys.AddRange(keys);
			// Sorts by ID with string.CompareTo, which is culture-sensitive rather than ordinal.
			temporaryKeys.Sort(sortAlphabet);
			keys = temporaryKeys.ToArray();
		}

		int sortAlphabet(LanguangeKey a, LanguangeKey b){
			return a.ID.CompareTo(b.ID);
		}
		
		public void parseJson(JSONObject data, bool parseAll){
			if(data == null)
				return;
			
			List<JSONObject> dataKeys = data["keys"].list;
			List<LanguangeKey> temporaryKeys = new List<LanguangeKey>();
			for(int i=0 ; i<dataKeys.Count ; ++i){
				JSONObject j = dataKeys[i];
				if(j != null){
					string id = j["ID"].str;
					// When a key already exists and parseAll is false, the existing object is
					// kept, so its stored Value wins over the JSON one.
					LanguangeKey referenceKey = GetKey(id);
			
					// assign all
					if(referenceKey == null || parseAll){
						referenceKey = new LanguangeKey();
						referenceKey.ID = id;
						referenceKey.Value = j["Value"].str;
					}
					
					temporaryKeys.Add(referenceKey);
				}
			}
			// The list is replaced, so keys missing from the JSON are dropped.
			keys = temporaryKeys.ToArray();
		}
        
		private LanguangeKey GetKey(string id){
			if(keys == null)
				return null;
			
			for(int i=0 ; i<keys.Length ; ++i){
				LanguangeKey l = keys[i];
				if(l.ID == id)
					return l;
			}
			
			return null;
		}

		public string getTranslation(Dictionary<string, string> dict, string key, object arg){
			string content = string.Empty;
			if(dict.TryGetValue(key, out content)){
				// Placeholders such as {0} are filled from the arguments; string.Format throws on
				// malformed braces.
				content = string.Format(content, arg);
			}
			else {
				// A missing key comes back bracketed, for example "greeting" gives "[greeting]".
				return string.Format("[{0}]", key);
			}
			return content;
		}

		public string getTranslation(Dictionary<string, string> dict, string key, params object[] args){
			string content = string.Empty;
			if(dict.TryGetValue(key, out content)){
				content = string.Format(content, args);
			}
			else {
				return string.Format("[{0}]", key);
			}
			return content;
		}

		/// <summary>
		/// No formatting here, so braces in the stored text stay as written.
		/// </summary>
		public string getTranslation(Dictionary<string, string> dict, string key){
			string content = string.Empty;
			if(dict.TryGetValue(key, out content)){
			}
			else {
				return string.Format("[{0}]", key);
			}
			return content;
		}
        
	}

	[System.Serializable]
	class LanguangeKey{
		public string ID;
		public string Value;
	}
}
