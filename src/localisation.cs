/*
 * On start, replaces the attached TextMeshPro text with localisedText when the system language is
 * Simplified or Traditional Chinese, and leaves it unchanged otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class localisation : MonoBehaviour {

	public string localisedText;

	// Use this for initialization
	void Start () {
		TextMeshProUGUI textUI = GetComponent<TextMeshProUGUI>();

		switch(Application.systemLanguage)
        {
			case SystemLanguage.ChineseSimplified:
				textUI.text = localisedText;
				break;
			case SystemLanguage.ChineseTraditional:
				textUI.text = localisedText;
				break;
        }
	} // Start()
}
