/*
 * Builds a ten-row high score list from one template row and keeps each row's name and score Text
 * in a ListItem. FadeIn calls SetInfo before the base fade starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreTable : MenuGroup {
	public GameObject firstItem;
	ListItem[] scores;
	public Text[] records;
	public GlobalControl GlobalControl;

	void Start () {
		scores = new ListItem[ 10 ];	
		scores[ 0 ] = new ListItem();
		scores[ 0 ].name = firstItem.transform.Find("Name").GetComponent<Text>();
		scores[ 0 ].score = firstItem.transform.Find("Score").GetComponent<Text>();

		// Rows 1 to 9 are clones of firstItem, appended under the same parent in order so sibling
		// order matches array index; each clone's name gets its index added to the end.
		for ( int i = 1; i < scores.Length; i++ ) {
			GameObject item = Instantiate( firstItem );
			scores[ i ] = new ListItem();
			scores[ i ].name = item.transform.Find("Name").GetComponent<Text>();
			scores[ i ].score = item.transform.Find("Score").GetComponent<Text>();
			
			item.transform.SetParent( firstItem.transform.parent, false );
			item.transform.localScale = Vector3.one;
			item.transform.SetAsLastSibling();
			item.transform.name += i.ToString();
		} // for
	} // Start()

	void SetInfo () {
    } // SetInfo()

	public override void FadeIn () {
		SetInfo();
		base.FadeIn();
	}
} // HighScoreTable

// references to the texts of one high score row
class ListItem {
	public Text name;
	public Text score;
} // ListItem
