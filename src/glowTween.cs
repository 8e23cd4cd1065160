/*
 * Runs a repeating shine: each pass snaps childGlow to -offset, waits a random minDelay to
 * maxDelay pause, tweens linearly to +offset over speed seconds, then starts again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class glowTween : MonoBehaviour {

	public Transform childGlow;
	public float offset;
	public float speed;
	public float minDelay;
	public float maxDelay;
	private bool canAnimate;

	// Use this for initialization
	void OnEnable () {
		DOTween.Kill(childGlow);
		StartCoroutine(animate());
		canAnimate = true;
	}


	void OnDisable () {
		StopAllCoroutines();
		canAnimate = false;
	}

	IEnumerator animate () {
		childGlow.DOLocalMoveX(-offset, 0f);
		yield return new WaitForSeconds(Random.Range(minDelay, maxDelay));
		childGlow.DOLocalMoveX(offset, speed).SetEase(Ease.Linear).OnComplete(() => {
			// OnDisable stops the coroutine but not a running tween, so this flag is what ends the
			// loop.
			if(!canAnimate) return;
			StartCoroutine(animate());
		});
	} // animate
}
