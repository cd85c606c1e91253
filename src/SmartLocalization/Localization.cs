/*
 * At start, uses the Text's own content as a key and replaces it with the language manager's
 * value.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

namespace SmartLocalization
{
	public class Localization : MonoBehaviour
	{
		void Start()
		{
			Synelio.Log ("Localization.cs start");
			GetComponent<Text>().text = LanguageManager.Instance.GetTextValue(GetComponent<Text>().text); 	
		}
	}
}
