namespace SmartLocalization
{
	using UnityEngine;

	
	/// <summary>
	/// Language manager setup class.
	///
	/// To use this class you must attach it on a gameobject in your startup scene. After a languagemanager object has been created you can remove the attached script.
	/// If you have already a LanguageManager object in your startup scene, it in indicated that you don't need a LanguageManagerSetup object and DontDestroyOnLoad function will not work. Please remove this class then.
	/// </summary>
	public class LanguageManagerSetup : MonoBehaviour 
	{
		/// <summary>
		/// Filled in Awake. The system language is applied only when supported; otherwise no change
		/// is made here.
		/// </summary>
		private LanguageManager thisLanguageManager;
		
		// Use this for initialization
		void Awake () 
		{
			// Get the language manager instance.
			thisLanguageManager = LanguageManager.Instance;

			// Change the language to the user's system language if it is supported.
			SmartCultureInfo defaultLanguage = thisLanguageManager.GetSupportedSystemLanguage();	
			
			// Check whether the system language is supported.
			if(thisLanguageManager.IsLanguageSupported(defaultLanguage))
			{
				// Change the language to the system language.
				thisLanguageManager.ChangeLanguage(defaultLanguage);
			}
		}
	}
}
