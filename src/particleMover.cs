using UnityEngine;
using DG.Tweening;

public class particleMover : MonoBehaviour {

	public float minX;
	public float maxX;
	public float minY;
	public float maxY;
	public Transform coinParent;
	public Transform[] coins;

	// Use this for initialization
	void OnEnable () {
		// reset coins
		for(int i = 0; i < transform.childCount; i++)
        {
			coins[i] = transform.GetChild(i);
        }

		foreach(Transform coin in coins)
        {
			// Coins left under coinParent by an earlier activation come back, at full size.
			coin.SetParent(transform);
			coin.localScale = Vector3.one;
			coin.localPosition = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), 0);
			coin.SetParent(coinParent);
			// Coins fly to the parent's origin over 0.8 s, then shrink away over 0.2 s.
			coin.DOLocalMove(Vector3.zero, 0.8f).SetDelay(Random.Range(0, 0.25f));
			coin.DOScale(Vector3.zero, 0.2f).SetDelay(0.8f);
		}        
    }
}
