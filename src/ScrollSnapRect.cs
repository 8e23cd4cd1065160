using UnityEngine;

/// <summary>
/// Pager of the mask shop: page n shows mask n, page 0 means no mask.
/// </summary>
public class ScrollSnapRect : MonoBehaviour {

	public int _currentPage;
	public missionManager missionManagerScript;

	/// <summary>
	/// Moves to a page and shows its mission progress or equip button and its skill text.
	/// </summary>
	public void SetPage (int page) {
		_currentPage = page;
		missionManagerScript.updateStats(_currentPage, false);
	}
}
