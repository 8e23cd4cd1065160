/*
 * Tracks mask missions, where each mask id maps to a saved counter and a target. updateStats
 * compares the two to unlock masks and to drive the mission panel. checkForUnlock sweeps every
 * mask in unlock mode to count completed missions and fire one-time milestone events. unlockMask
 * and shareUnlock save a completed key and the equipped id, then show the unlock panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.PoolBoss;

public class missionManager : MonoBehaviour {

	/// <summary>
	/// Indexed by mask id, as are the description arrays; updateStats reads target[id] for each id
	/// it gets.
	/// </summary>
	public int[] target;
	public GameObject equipBtn;
	public TextMeshProUGUI progressCounter;
	public TextMeshProUGUI missionDesc;
	public Image progressFillBar;
	public string[] missionDescs;
	public string[] localisedMissionDescs;
	public string[] skillDescs;
	public string[] localisedSkillDescs;
	public TextMeshProUGUI skillDesc;
	public GameObject unlockPanel;
	public Transform masks;
	public GlobalControl globalControlScript;
	public ScrollSnapRect scrollScript;
    
	private int numberOfMasksUnlocked;

	// Use this for initialization
	void Start () {
	}
    
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Any value saved under mission_&lt;id&gt; makes updateStats treat that mission as completed.
	/// </summary>
	public void saveProgress (int id, int amount) {
		ES2.Save(amount, "mission_" + id);
	}

    public void checkForUnlock()
    {
        // Runs every mask through updateStats in unlock mode, which counts the unlocked masks
        // from 0.
        numberOfMasksUnlocked = 0;
        for (int i = 0; i < masks.childCount; i++)
        {
			updateStats(i,true);
        };
    }

	/// <summary>
	/// Picks the counter by id: 1–3 trampoline, 4–6 tnt, 7–9 jetpack, 10–14 the day count, 15–17
	/// moneyEarned; other ids keep progress 0. Reaching the target with no mission key calls
	/// unlockMask, which saves that key, so each mask unlocks once. Example: target[2] = 50 and a
	/// trampoline counter of 60 unlock mask 2.
	/// </summary>
	public void updateStats (int id, bool checkingForUnlock) {
		int curProgress = 0;

		// check if the progress is a trampoline mission
		if(id <= 3 && id > 0) {
			if (ES2.Exists("trampoline"))
            {
				curProgress = ES2.Load<int>("trampoline");
				
                if (curProgress >= target[id] && !ES2.Exists("mission_" + id))
                {
					
					unlockMask(id);
				} // if
			}
        }
		// check if the progress is a tnt mission
		else if (id > 3 && id <= 6)
		{
			if (ES2.Exists("tnt"))
			{ 
				curProgress = ES2.Load<int>("tnt");
				if (curProgress >= target[id] && !ES2.Exists("mission_" + id)) unlockMask(id);
			} // if
		}
		// check if the progress is a jetpack mission
		else if (id > 6 && id <= 9)
		{
			if (ES2.Exists("jetpack")) {
				curProgress = ES2.Load<int>("jetpack");
				if (curProgress >= target[id] && !ES2.Exists("mission_" + id)) unlockMask(id);
			} // if
		}
		// check if the progress is a distance mission
		else if (id > 9 && id <= 14)
		{ 
			if (ES2.Exists("day?tag=count"))
			{
				curProgress = ES2.Load<int>("day?tag=count");
				if (curProgress >= target[id] && !ES2.Exists("mission_" + id)) unlockMask(id);
			} // if
		}
		// check if the progress is a coin mission
		else if (id > 14 && id <= 17)
		{
			if (ES2.Exists("moneyEarned"))
			{
				curProgress = ES2.Load<int>("moneyEarned");
				if (curProgress >= target[id] && !ES2.Exists("mission_" + id)) unlockMask(id);
			}
		}

		// if the mission is completed show the equip button, otherwise show the mission progress
		if (curProgress >= target[id] || ES2.Exists("mission_" + id))
        {
            if (checkingForUnlock) numberOfMasksUnlocked++;

			// change equip btn
			equipBtn.SetActive(true);
			missionDesc.transform.parent.gameObject.SetActive(false);

			// Saved flags make each milestone fire once; as an else-if, the 18 check runs only
			// once the 5 flag already exists.
			if (numberOfMasksUnlocked >= 5 && !ES2.Exists("maskCountTracking?tag=5"))
			{
				ES2.Save("true", "maskCountTracking?tag=5");
				Dictionary<string, string> eventValuesSoFar = new Dictionary<string, string>();
				eventValuesSoFar.Add("unlock_fifth_role", "true");
				analytics.instance.trackEvent("unlock_fifth_role_uv", eventValuesSoFar, "appsflyer");
			}
			else if(numberOfMasksUnlocked >= 18 && !ES2.Exists("maskCountTracking?tag=18"))
            {
				ES2.Save("true", "maskCountTracking?tag=18");
				Dictionary<string, string> eventValuesSoFar = new Dictionary<string, string>();
				eventValuesSoFar.Add("unlock_all_roles", "true");
				analytics.instance.trackEvent("unlock_all_roles_uv", eventValuesSoFar, "appsflyer");
			}
        }
		else if (!checkingForUnlock) {
			// change equip btn
			equipBtn.SetActive(false);
			missionDesc.transform.parent.gameObject.SetActive(true);
			// Cast to float so progress below the target doesn't divide to 0; for example, 30 of
			// 50 fills 0.6 and shows "30/50".
			progressFillBar.fillAmount = (float)curProgress / (float)target[id];
			progressCounter.text = curProgress + "/" + target[id];
			missionDesc.text = Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional ? localisedMissionDescs[id] : missionDescs[id];
		}

		// During a sweep, only the equipped mask sets the skill text, with id 0 used when no
		// equippedMask key is saved.
		if (!checkingForUnlock || id == (ES2.Exists("equippedMask") ? ES2.Load<int>("equippedMask") : 0))
        {
			
			if (!string.IsNullOrEmpty(skillDescs[id]))
			{
				skillDesc.text = Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional ? localisedSkillDescs[id] : skillDescs[id];
			}
            else
            {
				skillDesc.text = "";
			}
		}				
        // Development builds always show the equip button, overriding the view chosen above.
        if (globalControlScript.devBuild)
        {
            equipBtn.SetActive(true);
            missionDesc.transform.parent.gameObject.SetActive(false);
        }

    } // updateStats()

	/// <summary>
	/// Logs a shop event with the level and the 1-based mask number, saves the mission as
	/// completed, equips it, and shows only this mask.
	/// </summary>
	public void unlockMask(int id)
	{
		Dictionary<string, string> eventValuesSoFar = new Dictionary<string, string>();
		eventValuesSoFar.Add("lev", globalControlScript.curLvl.ToString());
		eventValuesSoFar.Add("shop_type", "skin shop");
		eventValuesSoFar.Add("item_type", "mask");
		eventValuesSoFar.Add("item_num", (id+1).ToString());
		analytics.instance.trackEvent("gt_shoptrade", eventValuesSoFar, "tiktok");
		

		ES2.Save("completed", "mission_" + id);
		ES2.Save(id, "equippedMask");

		unlockPanel.SetActive(true);
		// Starts at 1, so child 0 keeps its current state.
		for (int i = 1; i < masks.childCount; i++)
		{
			masks.GetChild(i).gameObject.SetActive(false);
		}
		masks.GetChild(id).gameObject.SetActive(true);
		scrollScript._currentPage = id;
		globalControlScript.equipMask();
	}

	/// <summary>
	/// Same save and display steps as unlockMask, but without the event, the scroll page or
	/// equipMask.
	/// </summary>
	public void shareUnlock(int id)
	{
		ES2.Save("completed", "mission_" + id);
		ES2.Save(id, "equippedMask");
		unlockPanel.SetActive(true);

		for (int i = 1; i < masks.childCount; i++)
        {
			masks.GetChild(i).gameObject.SetActive(false);
		}
		masks.GetChild(id).gameObject.SetActive(true);
	}
} // missionManager
