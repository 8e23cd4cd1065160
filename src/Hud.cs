using UnityEngine;
using UnityEngine.UI;

public class Hud : MenuGroup {
	public Slider jumpMeter;
	public Image meterFill;

	public GlobalControl GlobalControl;

	void Update () {
		// show how much jump power we have
		jumpMeter.value = GlobalControl.characterStatic.jumpPower;
		// A full meter (power exactly 1) turns the fill blue; anything less shows half-transparent
		// white.
		meterFill.color = GlobalControl.characterStatic.jumpPower == 1 ? new Color(0.1f, 0.8f, 1f, 1f) : new Color(1f, 1f, 1f, 0.5f);		
	} // Update()
} // Hud
