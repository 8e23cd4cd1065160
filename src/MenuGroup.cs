using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

// this component is require for the script to function since it handles fading
[RequireComponent(typeof(CanvasGroup))]

public class MenuGroup : MonoBehaviour {
	[System.NonSerialized] public CanvasGroup panel; // reference to the attached canvasgroup component
	public bool disableOnStart;
	public GameObject firstSelected;

	/// <summary>
	/// Hides the group in Awake so it is invisible before the first frame.
	/// </summary>
	private void Awake () {
		panel = GetComponent<CanvasGroup>();

		if(disableOnStart)
        {
			panel.alpha = 0;
			panel.interactable = false;
			panel.blocksRaycasts = false;
		}
	}

	// Functions to call other functions
	public virtual void FadeIn () {
		StopAllCoroutines();
		StartCoroutine( Fade(true) );
	}

	public virtual void FadeOut () {
		StopAllCoroutines();
		StartCoroutine( Fade(false) );
	}

	// Generic function to fade the menugroup in/out
	IEnumerator Fade (bool comingOn) {
		// loop until fully faded in/out
		while (comingOn ? panel.alpha < 1 : panel.alpha > 0)
        {
			// change the alpha at 10 times a sec, value is postive if fading in, negative if fading out
			panel.alpha += Time.deltaTime * ( comingOn ? 10 : -10 );
			yield return null;
		} // while

		// stop the menu group being interactable if it's not fading in
		panel.interactable = comingOn;
		panel.blocksRaycasts = comingOn;

		// select first item in group if one has been set
		if ( firstSelected && comingOn ) EventSystem.current.SetSelectedGameObject( firstSelected, new BaseEventData( EventSystem.current ) );
		
	} // Fade()
} // MenuGroup
