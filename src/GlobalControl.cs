/*
 * Runs one play session of a launch-and-fly game and the menus around it. Start copies inspector
 * references into statics, loads settings and saved progress, and advances persistent counters for
 * sessions, elapsed days and skin trials. FixedUpdate then measures the run until the character
 * stops, falls or splats, and ends it with gameOver or, in autoplay, a scene reload. UI buttons
 * call the money, upgrade, booster, skin and share handlers, which write through ES2 and
 * PlayerPrefs and refresh labels through loadData and updateUpgradeBtns. Each run ends by
 * reloading the scene, so per-run fields reset in Start while saved keys and statics carry over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ES2Types;
using Firebase.Messaging;
using DarkTonic.PoolBoss;
using TMPro;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

/// <summary>
/// Expects an AudioSource on the same GameObject, which Start stores in _speaker for one-shot
/// sounds.
/// </summary>
public class GlobalControl : MonoBehaviour {
    //player stuff
    public GameObject trampoline;
    /// <summary>
    /// Static copies are filled from the inspector fields at the top of Start, so they hold nothing
    /// before this object's Start has run.
    /// </summary>
    public static GameObject trampolineStatic;
    public GameObject bomb;
    public static GameObject bombStatic;
    public GameObject jetpack;
    public static GameObject jetpackStatic;
    public int maxTrampolines;
    public static int maxTrampolinesStatic;
    public int maxBombs;
    public static int maxBombsStatic;
    /// <summary>
    /// Seconds in a row during which the character has had no ground force and almost no speed;
    /// more than one second of this ends the run.
    /// </summary>
    float stoppedTime;
    public float doneTime;
    /// <summary>
    /// Set once the run is over, by stopping, falling or splatting; FixedUpdate then stops adding
    /// distance and counts doneTime toward game over.
    /// </summary>
    public bool done;
    /// <summary>
    /// characterStatic is an instance field, not a static one, and Start sets it to the same object
    /// as character.
    /// </summary>
    public Character character, characterStatic;
    public Transform sittingChar;

    /// <summary>
    /// World height below which the character counts as fallen into a hole.
    /// </summary>
    public float fallLimit;
    public GameObject explosion;
    /// <summary>
    /// Two explosions are built from the same prefab in Start: this static one and
    /// jetpackExplosion.
    /// </summary>
    public static Explosion bombExplosion;
    public Explosion jetpackExplosion;
    public Transform cam;
    public static Transform camStatic;
    public float sideLodDist;
    public static float sideLodDistStatic;
    public bool holeFall;
    public bool splatDeath;
    /// <summary>
    /// Static, so it survives scene reloads; Start sets it back to true and StartGame clears it.
    /// </summary>
    public static bool menuOn;
    /// <summary>
    /// Countdown read by StartTimer; Start sets it to 1 and it falls at two units per second, about
    /// half a second in all.
    /// </summary>
    public float startTime;
    public GameObject[] startDeactivates;

    /// <summary>
    /// Metres covered in the current run, built from forward speed times the fixed timestep; it is
    /// compared with xp, the level target.
    /// </summary>
    public float distance;
    public TextMeshProUGUI distanceText;
    /// <summary>
    /// Only advanced in continuous mode, where loadData resets distance for each new level but this
    /// keeps counting the whole run; rewards use it in that mode.
    /// </summary>
    public float realDistance;
    public static float launchPos;
    bool scoreEntered;
    public int newScoreIndex;

    public bool hideAllMenus;

    //options
    public float fov;
    public bool fovEffects;
    public bool screenEffects;
    public AudioSource wind, holeFallSnd;

    public Color[] skyboxTopColor, skyboxBottomColor;
    public Material skyboxMat, puddleMat, finishLineMat, trampolineMat;

    //saved data
    public float highScore;
    public TextMeshProUGUI highScoreLabel;
    public gameStats _gameStats;

    public double money;
    public AudioClip moneySfx;
    public TextMeshProUGUI moneyLabel;
    /// <summary>
    /// Holds the distance target of the current level in metres, not an experience total; the level
    /// bar shows distance / xp.
    /// </summary>
    public double xp;
    public int curLvl;
    public TextMeshProUGUI curLvlLabel, xpLabel;
    public Slider levelBarSlider;
    public Slider highscoreBarSlider;

    //tab system
    public GameObject[] upgradePanels, notificationBadges;

    //upgrade panels
    public TextMeshProUGUI powerCostLabel;
    public TextMeshProUGUI powerLevelLabel;
    public TextMeshProUGUI rewardCostLabel;
    public TextMeshProUGUI rewardLevelLabel;
    public TextMeshProUGUI staminaCostLabel;
    public TextMeshProUGUI staminaLevelLabel;

    //panel selection
    public GameObject menuPanel, gamePanel, gameoverPanel, shopPanel;
    public TextMeshProUGUI[] gameoverMoneyLabels;

    /// <summary>
    /// When set to false in the inspector, Start calls StartGame at once, before loadData, and sets
    /// this back to true.
    /// </summary>
    public bool showMenuAfterLoad = true;

    public AudioClip celebrateSfx;
    public Transform upgradeBtnTapFx;

    public bool isGameover;

    /// <summary>
    /// Static and set by levelFinish so a run finishes its level only once; Start clears it on
    /// every scene load, and continuous mode clears it again in loadData.
    /// </summary>
    public static bool levelCompleted;
    public Transform catapult;
    public GameObject levelupFx;
    public AudioClip levelupSfx;

    public ScrollSnapRect scrollScript;
    public Transform[] masks;

    //ad stuff
    public bool rewardedAdReady;
    public GameObject[] rewardedAdBtns;
    public Image coinBoosterFillBar;
    public TextMeshProUGUI coinBoosterLabel;
    public Image staminaBoosterFillBar;
    public TextMeshProUGUI staminaBoosterLabel;
    /// <summary>
    /// Seconds of full-speed flight left; it drains while the character is active, and once it
    /// reaches zero the forward speed is cut each step.
    /// </summary>
    public float stamina;
    /// <summary>
    /// Value of stamina when it was last filled, used as the denominator for the stamina bar.
    /// </summary>
    float originalStamina;
    public Image staminaBar;
    public GameObject menuSkinTrialPanel;
    public GameObject skinTrialAdPanel;

    public bool devBuild;
    [HideInInspector]
    public bool firstLaunch;

    public float sessionDuration;

    public LevelChunkManager levelManager;
    /// <summary>
    /// When true, finishing a level sets a new target inside the same run instead of waiting for a
    /// reload, and rewards use realDistance.
    /// </summary>
    public bool makeLevelsContinous;
    public ParticleSystem[] upgradeFxs;

    //share stuff
    bool hasTikTok;
    public GameObject shareForCharacterPanel;
    public Transform[] shareRewardItems;
    public GameObject recordingBtn;
    /// <summary>
    /// Set by startRecording; gameOver checks it to stop the screen recording and show the share
    /// panel instead of an interstitial.
    /// </summary>
    public bool recording;
    public GameObject sharePanel;

    //sound and haptics
    public Transform hapticBtn, sfxBtn;

    AudioSource _speaker;
    /// <summary>
    /// Handle to the running doUpgradeFx so a fresh upgrade can stop it before its timer turns the
    /// particle emission off.
    /// </summary>
    Coroutine upgradeCoroutine;

    void Start()
    {
        // Static fields outlive the scene, so they are refreshed from this instance each time the
        // scene loads.
        characterStatic = character;
        bombStatic = bomb;
        trampolineStatic = trampoline;
        jetpackStatic = jetpack;
        maxTrampolinesStatic = maxTrampolines;
        maxBombsStatic = maxBombs;
        camStatic = cam;
        sideLodDistStatic = sideLodDist;

        holeFall = false;
        splatDeath = false;

        // menuOn and levelCompleted are static and keep their values across reloads, so they are
        // reset here for the new run.
        menuOn = true;

        startTime = 1;
        launchPos = 0;
        distance = 0;
        hideAllMenus = false;

        GameObject g;
        // Two separate Explosion instances let a bomb blast and a jetpack blast play at the same
        // time without sharing one object.
        g = Instantiate(explosion, Vector3.zero, Quaternion.identity);
        bombExplosion = g.GetComponent<Explosion>();
        g = Instantiate(explosion, Vector3.zero, Quaternion.identity);
        jetpackExplosion = g.GetComponent<Explosion>();

        // Enlarges the shared mesh bounds to a 10000-unit cube so frustum culling treats these
        // meshes as visible wherever they are drawn; the change is on the shared mesh, so every
        // renderer using it gets the bounds.
        trampoline.GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10000);
        bomb.GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10000);
        jetpack.GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10000);
        jetpack.transform.GetChild(0).GetComponent<MeshFilter>().sharedMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10000);
        done = false;
        doneTime = 0;

        levelCompleted = false;

        _speaker = GetComponent<AudioSource>();

        //Load Game
        LoadSettings();
        // StartGame here runs before loadData, so the stamina it computes reads _gameStats as it
        // stands at that point.
        if (showMenuAfterLoad == false)
        {
            showMenuAfterLoad = true;
            StartGame();
        }
        loadData();

        if (ES2.Exists("sessionCount"))
        {
            // Counts scene loads, restarts included: the first load saves 1, later loads add one,
            // and the load that reaches 6 calls iOSReviewRequest.Request and deletes the key, so
            // the cycle repeats every six loads.
            int sessionCount = ES2.Load<int>("sessionCount") + 1;
            ES2.Save(sessionCount, "sessionCount");
            if (sessionCount > 5)
            {
                iOSReviewRequest.Request();
                ES2.Delete("sessionCount");
            }
        }
        else
        {
            ES2.Save(1, "sessionCount");
        }

        // The tag-qualified keys live under the "day" entry, so Exists("day") is true once the
        // origin has been saved on the first launch.
        if (ES2.Exists("day"))
        {
            DateTime now = System.DateTime.Now;
            var origin = ES2.Load<System.DateTime>("day?tag=origin");
            // Whole days since the first launch; for an origin 3.5 days ago, 302400 seconds /
            // 86400 = 3.5, cast down to 3.
            int elapsedDays = (int)((now - origin).TotalSeconds / 86400);
            ES2.Save(elapsedDays, "day?tag=count");
        }
        else
        {
            ES2.Save(System.DateTime.Now, "day?tag=origin");
        }

        // toggleTrial and toggleMenuTrial save 3 trial loads; each Start takes one away, so 3
        // becomes 2, then 1, and the load that reaches 0 restores the original skin.
        if (ES2.Exists("trial"))
        {
            int curTrialLeft = ES2.Load<int>("trial?tag=trialLeft");
            curTrialLeft--;
            if (curTrialLeft <= 0)
            {
                // The restored skin is saved before the mask loop below reads equippedMask, so the
                // restored skin is the one shown on this load.
                ES2.Save(ES2.Load<int>("trial?tag=originalSkin"), "equippedMask");
                ES2.Delete("trial");
            }
            else
            {
                ES2.Save(curTrialLeft, "trial?tag=trialLeft");
            }
        }

        scrollScript.missionManagerScript.checkForUnlock();
        // equippedMask 0 means no mask; a value k above 0 turns on child k - 1 of each holder, so
        // 3 shows child index 2 and hides the rest.
        int equippedMask = ES2.Exists("equippedMask") ? ES2.Load<int>("equippedMask") : 0;
        foreach (Transform holder in masks)
        {
            for (int j = 0; j < holder.childCount; j++)
            {
                holder.GetChild(j).gameObject.SetActive(false);
            }
            if (equippedMask > 0)
            {
                holder.GetChild(equippedMask - 1).gameObject.SetActive(true);
            }
        }

        advertNew.instance.gcScript = this;
        // Both booster timers tick once a second from the start, counting down their saved
        // seconds.
        InvokeRepeating("checkCoinBooster", 0, 1);
        InvokeRepeating("checkStaminaBooster", 0, 1);

        // Autoplay skips the menu and fires the catapult straight away; FixedUpdate then reloads
        // the scene after each run instead of showing game over.
        if (ES2.Exists("autoplay"))
        {
            StartGame();
            catapult.GetComponent<Catapult>().launchNow();
        }
    }


    // Update is called once per frame
    void Update()
    {
        // In dev builds the space key switches the saved autoplay flag on or off; the flag takes
        // effect on the next scene load.
        if (devBuild && Input.GetKeyDown(KeyCode.Space))
        {
            if (ES2.Exists("autoplay"))
            {
                ES2.Delete("autoplay");
            }
            else
            {
                ES2.Save(true, "autoplay");
            }
        }
    }

    void FixedUpdate()
    {
        // A run counts as stopped after more than one second with no ground force and speed under
        // 0.5.
        if (character.groundMoveForce == 0 && character.velMag < .5f)
        {
            stoppedTime += Time.fixedDeltaTime;
            if (stoppedTime > 1)
            {
                done = true;
            }
        }
        else
        {
            stoppedTime = 0;
        }

        // Falling below fallLimit or splatting ends the run only once, guarded by done; a splat
        // hides the character, while a fall plays the hole sound.
        if (character.transform.position.y < fallLimit || character.splatted)
        {
            if (!done)
            {
                if (character.splatted)
                {
                    character.gameObject.SetActive(false);
                    splatDeath = true;
                }
                else
                {
                    holeFall = true;
                    holeFallSnd.Play();
                }
                done = true;
            }
        }

        if (done)
        {
            doneTime += Time.fixedDeltaTime;
            // The 1.5 second wait after done leaves time for the ending to play; isGameover makes
            // sure gameOver or the restart runs only once.
            if (doneTime > 1.5f && !scoreEntered && !isGameover)
            {
                isGameover = true;
                if(ES2.Exists("autoplay"))
                {
                    StartCoroutine(restartGame());
                }
                else
                {
                    gameOver();
                }
            }
            // The wind fades out after the run ends, and the wind pitch below follows its volume.
            wind.volume = Mathf.Lerp(wind.volume, 0, Time.fixedDeltaTime * 10f);
        }
        else
        {
            if (character.gameObject.activeSelf)
            {
                sessionDuration += Time.deltaTime;
                // Distance is added only while the run is live and the character is active, using
                // forward (z) speed times the fixed timestep.
                distance += character.rb.velocity.z * Time.fixedDeltaTime;
                if (makeLevelsContinous)
                {
                    realDistance += character.rb.velocity.z * Time.fixedDeltaTime;
                }
                distanceText.text = distance.ToString("F0") + " m";
                // The high score is saved on every physics step in which the run beats it, not
                // only at game over.
                if (distance > highScore)
                {
                    highScore = distance;
                    ES2.Save(highScore, "highScore");
                }
                // Passing the level target calls levelFinish; otherwise the bar shows progress,
                // for example 600 m of a 1000 m target gives 0.6.
                if (distance > xp)
                {
                    levelFinish();
                }
                else
                {
                    levelBarSlider.value = (float)(distance / xp);
                }
                // Wind volume moves toward one hundredth of the speed, so at speed 50 it heads to
                // 0.5 and the pitch on the last line heads to 1.0.
                wind.volume = Mathf.Lerp(wind.volume, character.velMag * .01f, Time.fixedDeltaTime * 10f);
                if (stamina > 0)
                {
                    stamina -= Time.deltaTime;
                    staminaBar.fillAmount = stamina / originalStamina;
                }
                else
                {
                    if (character.rb)
                    {
                        if (character.rb.velocity.magnitude > 1)
                        {
                            // With no stamina left, forward speed drops by 25% of itself per
                            // second; at z speed 40 and a step of 0.02 s it loses 0.2, to 39.8.
                            // Speeds of 1 or less are left alone.
                            character.rb.velocity = new Vector3(character.rb.velocity.x, character.rb.velocity.y, character.rb.velocity.z - (character.rb.velocity.z / 100f * 25f * Time.deltaTime));
                        }
                    }
                }
            }
        }
        wind.pitch = .5f + wind.volume;
    }

    void loadData()
    {
        // The presence of the "haptic" and "sfx" keys means on and their absence means off; the
        // first launch turns both on.
        if (!PlayerPrefs.HasKey("firstTime"))
        {
            firstLaunch = true;
            PlayerPrefs.SetString("firstTime", "done");
            PlayerPrefs.SetString("haptic", "on");
            PlayerPrefs.SetString("sfx", "on");
        }

        if (!PlayerPrefs.HasKey("haptic"))
        {
            // On the settings buttons, child 0 is the on icon and child 1 the off icon, matching
            // toggleHaptic and toggleSfx.
            hapticBtn.GetChild(1).gameObject.SetActive(true);
            iOSHapticController.instance.toggle = false;
        }
        else
        {
            hapticBtn.GetChild(0).gameObject.SetActive(true);
            iOSHapticController.instance.toggle = true;
        }

        if (!PlayerPrefs.HasKey("sfx"))
        {
            sfxBtn.GetChild(1).gameObject.SetActive(true);
            AudioListener.volume = 0f;
        }
        else
        {
            sfxBtn.GetChild(0).gameObject.SetActive(true);
            AudioListener.volume = 1f;
        }

        // Every value below is read from _gameStats after initialize, and loadData is called again
        // after a level up or an upgrade to refresh them.
        _gameStats.initialize();

        if (makeLevelsContinous)
        {
            sessionDuration = 0;
        }

        // Dev builds start with a fixed large balance instead of the saved one.
        money = devBuild ? 9564789 : _gameStats.money;
        moneyLabel.text = "$" + money.ToString("F0");
        curLvl = _gameStats.level;
        curLvlLabel.text = curLvl + "";

        // While a level is completed in this run, the target, the stamina and the fly time are not
        // reloaded, so a mid-run call from levelFinish leaves the live run alone.
        if (!levelCompleted)
        {
            xp = _gameStats.xp;
            xpLabel.text = xp.ToString("F0") + " m";
            changeZone(0);
        }

        if (makeLevelsContinous)
        {
            distance = 0;
        }

        highScore = _gameStats.highScore;
        highScoreLabel.text = highScore.ToString("F0") + " m";
        // The high score bar is shown against the current target, so 1500 m against a 3000 m
        // target gives 0.5.
        if (highScore > 0)
        {
            highscoreBarSlider.gameObject.SetActive(true);
            highscoreBarSlider.value = (float)(highScore / xp);
            // At most one milestone event is sent per call, 3000 m first; each saves its own tag
            // so it is sent only once.
            if (highScore >= 3000 && !ES2.Exists("distanceTracking?tag=3000m"))
            {
                ES2.Save("true", "distanceTracking?tag=3000m");
                var data = new Dictionary<string, string>
                {
                    { "3000m", "true" }
                };
                analytics.instance.trackEvent("3000m_uv", data, "appsflyer");
            }
            else if (highScore >= 10000 && !ES2.Exists("distanceTracking?tag=10000m"))
            {
                ES2.Save("true", "distanceTracking?tag=10000m");
                var data = new Dictionary<string, string>
                {
                    { "10000m", "true" }
                };
                analytics.instance.trackEvent("10000m_uv", data, "appsflyer");
            }
        }

        powerCostLabel.text = "$ " + abbrevationUtility.convert(_gameStats.powerCost);
        powerLevelLabel.text = _gameStats.powerLevel + "";
        rewardCostLabel.text = "$ " + abbrevationUtility.convert(_gameStats.rewardCost);
        rewardLevelLabel.text = _gameStats.rewardLevel + "";
        staminaCostLabel.text = "$ " + abbrevationUtility.convert(_gameStats.staminaCost);
        staminaLevelLabel.text = _gameStats.staminaLevel + "";

        // An active stamina booster keeps its button shown at full size with no animation.
        if (ES2.Exists("staminaBooster"))
        {
            staminaBoosterLabel.transform.parent.gameObject.SetActive(true);
            staminaBoosterLabel.transform.parent.DOScale(1, 0);
        }
        else
        {
            // Without an active booster, the button is offered on about half of loads, and only
            // when a rewarded video is loaded.
            if (UnityEngine.Random.Range(0, 2) == 0 && advertNew.instance.lgRewardVideoAd != null)
            {
                staminaBoosterLabel.transform.parent.gameObject.SetActive(true);
                // Random.Range with ints excludes the top value, so the button pops in after 1 or
                // 2 seconds and, if still unused, shrinks away after 7 to 13 seconds.
                staminaBoosterLabel.transform.parent.DOScale(1, .5f).SetEase(Ease.OutBack).SetDelay(UnityEngine.Random.Range(1, 3)).OnComplete(() =>
                {
                    if (!ES2.Exists("staminaBooster"))
                    {
                        staminaBoosterLabel.transform.parent.DOScale(0, .5f).SetEase(Ease.Linear).SetDelay(UnityEngine.Random.Range(7, 14)).OnComplete(() =>
                        {
                            staminaBoosterLabel.transform.parent.gameObject.SetActive(false);
                        });
                    }
                });
            }
        }

        if (!levelCompleted)
        {
            // Stamina is base stamina times 2 when the saved equippedMask is 16, times 2 again
            // with the booster; a base of 10 with both gives 40.
            stamina = ((float)_gameStats.stamina * (ES2.Exists("equippedMask") ? ES2.Load<int>("equippedMask") == 16 ? 2 : 1 : 1)) * (ES2.Exists("staminaBooster") ? 2 : 1);
            originalStamina = stamina;
        }

        updateUpgradeBtns();

        hasTikTok = true;
        if (hasTikTok)
        {
            recordingBtn.SetActive(true);
        }

        if (!levelCompleted)
        {
            // The character's flyTime comes from the power stat.
            character.flyTime = (float)_gameStats.power;

            // gamePlayCount is increased in gameOver, so these checks count finished runs.
            int count = ES2.Load<int>("gamePlayCount");
            if(!ES2.Exists("trial") && ES2.Exists("moneyEarned") && ES2.Load<int>("moneyEarned") < 100000 && advertNew.instance.lgRewardVideoAd != null)
            {
                // The skin trial offer shows after run 1 and every fifth run (5, 10, ...), only
                // when no trial is active, lifetime moneyEarned is under 100000 and a rewarded
                // video is loaded.
                if (count == 1 || (count > 0 && count % 5 == 0))
                {
                    menuPanel.SetActive(false);
                    menuSkinTrialPanel.SetActive(true);
                }
            }
            // After runs 2, 7 and 12 the share panel offers the free character until freePanda has
            // been saved.
            if (count == 2 || count == 7 || count == 12)
            {
                if (!ES2.Exists("freePanda") && hasTikTok)
                {
                    shareForCharacterPanel.SetActive(true);
                }
            }
        }

        // In continuous mode the level target is reloaded and the finish-line flag cleared after
        // the guarded blocks above, so the next target applies within the same run and the run
        // itself is not reset.
        if (makeLevelsContinous)
        {
            levelCompleted = false;
            levelManager.placedFinishLine = false;
            xp = _gameStats.xp;
            xpLabel.text = xp.ToString("F0") + " m";
        }
    }

    void levelFinish()
    {
        // levelCompleted makes this run only once per level, even though FixedUpdate calls it on
        // every step after distance passes xp.
        if (!levelCompleted)
        {
            var data = new Dictionary<string, string>
                {
                    { "lev", curLvl + "" },
                    { "get_exp", xp + "" },
                    { "method", "level completed" },
                    { "aflev", (curLvl + 1) + "" }
                };
            analytics.instance.trackEvent("gt_levelup", data, "tiktok");

            data = new Dictionary<string, string>
                {
                    { "lev", curLvl + "" },
                    { "result", "success" },
                    { "score", ((int)distance) + "" },
                    { "duration", ((int)sessionDuration) + "" }
                };
            analytics.instance.trackEvent("gt_end_play", data, "tiktok");

            // levelCompleted is set before loadData so the guarded blocks there keep the live
            // run's stamina and fly time; continuous mode then clears it again.
            levelCompleted = true;
            _gameStats.levelUp();
            loadData();
            // changeZone reads curLvl after loadData has loaded the new level, and tweens to the
            // new zone colours over one second.
            changeZone(1);
            levelupFx.SetActive(true);
            Transform t = levelupFx.transform.GetChild(0);
            // The level-up image is child 1 of the effect for a Chinese system language and child
            // 0 otherwise.
            int lang = (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) ? 1 : 0;
            Image img = t.GetChild(lang).GetComponent<Image>();
            img.gameObject.SetActive(true);
            // The image bounces to scale 1 over 0.5 s, then fades out over 0.5 s after a 0.1 s
            // delay.
            Sequence mySequence = DOTween.Sequence();

            mySequence.Append(img.transform.DOScale(1f, .5f).SetEase(Ease.OutBounce));
            mySequence.Append(img.DOFade(0f, .5f).SetDelay(.1f).SetEase(Ease.Linear));
            // The end of the sequence puts the image back to scale 1.25 and full alpha so the next
            // level up starts from the same state.
            mySequence.OnComplete(() =>
            {
                img.transform.DOScale(1.25f, 0);
                img.DOFade(1f, 0).SetEase(Ease.Linear);
                levelupFx.SetActive(false);
            });

            _speaker.PlayOneShot(levelupSfx);
            iOSHapticController.instance.TriggerNotificationSuccess();
        }
    }

    public void gameOver()
    {
        // gameOverCount is kept on advertNew.instance.
        advertNew.instance.gameOverCount++;
        // A recorded run stops the recording and opens the share panel; the share reward preview
        // is money once freePanda is owned, or the character otherwise.
        if (recording)
        {
            recording = false;
            stopRecording();
            sharePanel.SetActive(true);
            if (ES2.Exists("freePanda"))
            {
                shareRewardItems[1].gameObject.SetActive(true);
                shareRewardItems[1].GetChild(0).GetComponent<TextMeshProUGUI>().text = "+$" + abbrevationUtility.convert(_gameStats.reward * (makeLevelsContinous ? realDistance : distance) * (ES2.Exists("coinBooster") ? 2 : 1));
            }
            else
            {
                shareRewardItems[0].gameObject.SetActive(true);
            }
        }
        else
        {
            // Runs that were not recorded show an interstitial only once the level is above 3.
            if (curLvl > 3)
            {
                advertNew.instance.showInterstitial();
            }
        }
        ES2.Save(ES2.Load<int>("gamePlayCount") + 1, "gamePlayCount");
        var data = new Dictionary<string, string>
        {
            { "lev", curLvl + "" },
            { "result", "fail" },
            { "score", ((int)distance) + "" },
            { "duration", ((int)sessionDuration) + "" }
        };

        analytics.instance.trackEvent("gt_end_play", data, "tiktok");
        gameoverPanel.SetActive(true);
        // Reward is reward rate times distance (realDistance in continuous mode) times 2 while the
        // coin booster runs; reward 2 over 500 m with the booster gives 2000, and the third label
        // 4000.
        gameoverMoneyLabels[0].text = "$" + abbrevationUtility.convert(_gameStats.reward * (makeLevelsContinous ? realDistance : distance) * (ES2.Exists("coinBooster") ? 2 : 1));
        gameoverMoneyLabels[1].text = "$" + abbrevationUtility.convert(_gameStats.reward * (makeLevelsContinous ? realDistance : distance) * (ES2.Exists("coinBooster") ? 2 : 1));
        // The third label offers double money (multiplier 2 in giveGameoverMoney), and the coin
        // booster doubles it again.
        gameoverMoneyLabels[2].text = "$" + abbrevationUtility.convert(_gameStats.reward * (makeLevelsContinous ? realDistance : distance) * 2 * (ES2.Exists("coinBooster") ? 2 : 1));

        iOSHapticController.instance.TriggerNotificationError();
    }

    public void giveGameoverMoney(int multiplier)
    {
        iOSHapticController.instance.TriggerImpactMedium();
        // moneyEarned keeps a lifetime integer total of earnings; loadData compares it with 100000
        // when deciding to offer a skin trial.
        ES2.Save((ES2.Exists("moneyEarned") ? ES2.Load<int>("moneyEarned") + (int)(distance * _gameStats.reward * multiplier) * (ES2.Exists("coinBooster") ? 2 : 1) : (int)(distance * _gameStats.reward * multiplier) * (ES2.Exists("coinBooster") ? 2 : 1)), "moneyEarned");
        // multiplier comes from the button pressed: 1 for normal, 2 for double.
        money += (makeLevelsContinous ? realDistance : distance) * _gameStats.reward * multiplier * (ES2.Exists("coinBooster") ? 2 : 1);
        // Money is saved at once so it survives the scene reload started below.
        ES2.Save(money, "money");
        var data = new Dictionary<string, string>
        {
            { "lev", curLvl + "" },
            { "coin_type", "coin" },
            { "method", multiplier == 1 ? "game over reward" : "double game over reward" },
            { "coin_num", ((int)((makeLevelsContinous ? realDistance : distance) * _gameStats.reward * multiplier) * (ES2.Exists("coinBooster") ? 2 : 1)) + "" },
            { "coin_left", (int)money + "" }
        };
        analytics.instance.trackEvent("gt_get_coins", data, "tiktok");
        moneyLabel.text = "$" + money.ToString("F0");
        moneyLabel.DOScale(1, 0);
        moneyLabel.transform.DOPunchScale(new Vector3(.4f, .4f, .45f), .25f, 5, 1).SetEase(Ease.Linear);
        _speaker.PlayOneShot(moneySfx);
        updateUpgradeBtns();
        gameoverPanel.SetActive(false);
        // Paying out ends the run: the game over panel closes and the scene reloads after one
        // second.
        StartCoroutine(restartGame());
    }

    /// <summary>
    /// Takes money off, saves it and refreshes the label and upgrade badges; it does not check that
    /// money stays at zero or above.
    /// </summary>
    void subMoney(double amount)
    {
        money -= amount;
        ES2.Save(money, "money");
        moneyLabel.text = "$" + money.ToString("F0");
        moneyLabel.DOScale(1, 0);
        moneyLabel.transform.DOPunchScale(new Vector3(.4f, .4f, .45f), .25f, 5, 1).SetEase(Ease.Linear);
        updateUpgradeBtns();
    }

    public void addMoney(double amount)
    {
        // Adds to the lifetime moneyEarned total and to money, and reports the grant as a share
        // reward.
        ES2.Save((ES2.Exists("moneyEarned") ? ES2.Load<int>("moneyEarned") + (int)amount : (int)amount), "moneyEarned");
        money += amount;
        ES2.Save(money, "money");
        var data = new Dictionary<string, string>
        {
            { "lev", curLvl + "" },
            { "coin_type", "coin" },
            { "method", "tiktok share" },
            { "coin_num", (int)amount + "" },
            { "coin_left", (int)money + "" }
        };
        analytics.instance.trackEvent("gt_get_coins", data, "tiktok");
        moneyLabel.text = "$" + money.ToString("F0");
        moneyLabel.DOScale(1, 0);
        moneyLabel.transform.DOPunchScale(new Vector3(.4f, .4f, .45f), .25f, 5, 1).SetEase(Ease.Linear);
        updateUpgradeBtns();
        iOSHapticController.instance.TriggerImpactMedium();
        _speaker.PlayOneShot(moneySfx);
    }

    public void StartGame()//When the start button is pressed, the main menus are turned off and the game starts.
    {
        var data = new Dictionary<string, string>
        {
            { "lev", curLvl + "" }
        };
        analytics.instance.trackEvent("gt_start_play", data, "tiktok");

        // Stamina is worked out again here, as in loadData, so boosters or a trial skin chosen on
        // the menu count for the run.
        stamina = ((float)_gameStats.stamina * (ES2.Exists("equippedMask") ? ES2.Load<int>("equippedMask") == 16 ? 2 : 1 : 1)) * (ES2.Exists("staminaBooster") ? 2 : 1);
        originalStamina = stamina;
        menuOn = false;
        menuPanel.SetActive(false);
        menuSkinTrialPanel.SetActive(false);
        gamePanel.SetActive(true);
        // Menus are hidden before the camera timer, and StartTimer turns off startDeactivates once
        // it runs out.
        StartCoroutine(StartTimer());
    }

    //Timer that shows the starting camera
    public IEnumerator StartTimer()
    {
        // When StartGame is called a second time in the same load, startTime is already at or
        // below zero, so the objects are turned off at once.
        while (startTime > 0)
        {
            startTime -= Time.deltaTime * 2;
            yield return null;
        }
        for (int i = 0; i < startDeactivates.Length; i++)
        {
            startDeactivates[i].SetActive(false);
        }
    }

    private void LoadSettings()
    {
        // Defaults are a FOV of 92 with both effects on when nothing is saved.
        fov = PlayerPrefs.GetFloat("FOV", 92);
        fovEffects = PlayerPrefsX.GetBool("FOV Effects", true);
        screenEffects = PlayerPrefsX.GetBool("Screen Effects", true);
    }

    public void SaveSettings()
    {
        PlayerPrefs.SetFloat("FOV", fov);

        PlayerPrefsX.SetBool("FOV Effects", fovEffects);
        PlayerPrefsX.SetBool("Screen Effects", screenEffects);
    }

    IEnumerator restartGame()
    {
        // Reloading the active scene resets every instance field; only statics and saved keys
        // carry over.
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    void changeZone(float delay)
    {
        // Zones wrap around the colour arrays; with 5 colours, level 7 gives zone 6, then 1.
        // curLvl must be at least 1.
        int zone = curLvl - 1;
        while (zone >= skyboxTopColor.Length)
        {
            zone -= skyboxTopColor.Length;
        }
        skyboxMat.DOColor(skyboxTopColor[zone], "_TopColor", delay);
        skyboxMat.DOColor(skyboxBottomColor[zone], "_BottomColor", delay);
        puddleMat.DOColor(skyboxBottomColor[zone], delay);
        trampolineMat.DOColor(skyboxBottomColor[zone], delay);
        // The finish line takes the next zone's colour but is clamped at the last index rather
        // than wrapped, so the last zone uses its own colour.
        finishLineMat.DOColor(skyboxBottomColor[Mathf.Clamp(zone + 1, 0, skyboxTopColor.Length - 1)], delay);
        RenderSettings.fogColor = skyboxBottomColor[zone];
    }
    
    /// <summary>
    /// Shows one upgrade panel and hides the rest, so only one tab is open at a time.
    /// </summary>
    public void showUpgradePanel(GameObject g)
    {
        for (int i = 0; i < upgradePanels.Length; i++)
        {
            upgradePanels[i].SetActive(false);
        }
        g.SetActive(true);
    }

    /// <summary>
    /// Panel 1 is power, 2 is reward and 0 is stamina; child 1 of each panel is its buy button,
    /// turned on only when money covers the current cost.
    /// </summary>
    void updateUpgradeBtns()
    {
        if (money >= _gameStats.powerCost)
        {
            upgradePanels[1].transform.GetChild(1).GetComponent<Button>().interactable = true;
            notificationBadges[1].SetActive(true);
            int i = 1;
            double moneyCheck = money;
            double amount = _gameStats.powerCost;
            moneyCheck -= amount;
            // The badge counts how many consecutive upgrades current money could buy. Each further
            // cost is base times multiplier to the power of (level + i - 1).
            while (moneyCheck >= 0)
            {
                notificationBadges[1].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = i + "";
                // With money 100, cost 20, base 10, multiplier 2 and level 2: 80 left gives badge
                // 1, then 40 costs 40 leaving 40 and gives 2, then 80 goes below zero and the
                // badge stays 2.
                amount = _gameStats.basePowerCost * System.Math.Pow(_gameStats.powerCostMultiplier, _gameStats.powerLevel + i - 1);
                moneyCheck -= amount;
                i++;
            }
        }
        else
        {
            upgradePanels[1].transform.GetChild(1).GetComponent<Button>().interactable = false;
            notificationBadges[1].SetActive(false);
        }

        if (money >= _gameStats.rewardCost)
        {
            upgradePanels[2].transform.GetChild(1).GetComponent<Button>().interactable = true;
            notificationBadges[2].SetActive(true);
            int i = 1;
            double moneyCheck = money;
            double amount = _gameStats.rewardCost;
            moneyCheck -= amount;
            while (moneyCheck >= 0)
            {
                notificationBadges[2].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = i + "";
                amount = _gameStats.baseRewardCost * System.Math.Pow(_gameStats.rewardCostMultiplier, _gameStats.rewardLevel + i - 1);
                moneyCheck -= amount;
                i++;
            }
        }
        else
        {
            upgradePanels[2].transform.GetChild(1).GetComponent<Button>().interactable = false;
            notificationBadges[2].SetActive(false);
        }

        if (money >= _gameStats.staminaCost)
        {
            upgradePanels[0].transform.GetChild(1).GetComponent<Button>().interactable = true;
            notificationBadges[0].SetActive(true);
            int i = 1;
            double moneyCheck = money;
            double amount = _gameStats.staminaCost;
            moneyCheck -= amount;
            while (moneyCheck >= 0)
            {
                notificationBadges[0].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = i + "";
                amount = _gameStats.baseStaminaCost * System.Math.Pow(_gameStats.staminaCostMultiplier, _gameStats.staminaLevel + i - 1);
                moneyCheck -= amount;
                i++;
            }
        }
        else
        {
            upgradePanels[0].transform.GetChild(1).GetComponent<Button>().interactable = false;
            notificationBadges[0].SetActive(false);
        }
    }

    /// <summary>
    /// Switches every upgrade particle emitter on for 0.3 seconds and then off again.
    /// </summary>
    IEnumerator doUpgradeFx()
    {
        foreach (var fx in upgradeFxs)
        {
            var fxEmission = fx.emission;
            fxEmission.enabled = true;
        }
        yield return new WaitForSeconds(.3f);
        foreach (var fx in upgradeFxs)
        {
            var fxEmission = fx.emission;
            fxEmission.enabled = false;
        }
    }

    public void upgradeStat(int statIndex) //1: power, 2: reward, 3: stamina
    {
        switch (statIndex)
        {
            case 1:
                if (money >= _gameStats.powerCost)
                {
                    // The stat is raised through _gameStats before subMoney runs, and subMoney
                    // then refreshes the badges.
                    _gameStats.upgradeStat(statIndex);
                    _speaker.PlayOneShot(celebrateSfx);
                    subMoney(_gameStats.powerCost);
                    var data = new Dictionary<string, string>
                    {
                        { "lev", curLvl + "" },
                        { "coin_type", "coin" },
                        { "method", "power upgrade" },
                        { "coin_num", ((int)_gameStats.powerCost) + "" },
                        { "coin_left", (int)money + "" }
                    };
                    analytics.instance.trackEvent("gt_cost_coins", data, "tiktok");
                    Transform button = powerCostLabel.transform.parent;
                    PoolBoss.SpawnInPool(upgradeBtnTapFx, button.position, Quaternion.identity);
                    Sequence mySequence = DOTween.Sequence();
                    mySequence.Append(catapult.DOScale(1.05f, .15f));
                    mySequence.Append(catapult.DOScale(1f, .15f));

                    // Stopping the earlier effect keeps its delayed switch-off from cutting the
                    // new burst short.
                    if(upgradeCoroutine != null)
                    {
                        StopCoroutine(upgradeCoroutine);
                    }
                    upgradeCoroutine = StartCoroutine(doUpgradeFx());

                    iOSHapticController.instance.TriggerImpactMedium();
                }
                break;
            // The reward upgrade spawns the tap effect but has no scale bounce and no particle
            // burst.
            case 2:
                if (money >= _gameStats.rewardCost)
                {
                    _gameStats.upgradeStat(statIndex);
                    _speaker.PlayOneShot(celebrateSfx);
                    subMoney(_gameStats.rewardCost);
                    var data = new Dictionary<string, string>
                    {
                        { "lev", curLvl + "" },
                        { "coin_type", "coin" },
                        { "method", "reward upgrade" },
                        { "coin_num", ((int)_gameStats.rewardCost) + "" },
                        { "coin_left", (int)money + "" }
                    };
                    analytics.instance.trackEvent("gt_cost_coins", data, "tiktok");
                    Transform button = rewardCostLabel.transform.parent;
                    PoolBoss.SpawnInPool(upgradeBtnTapFx, button.position, Quaternion.identity);
                    iOSHapticController.instance.TriggerImpactMedium();
                }
                break;
            case 3:
                if (money >= _gameStats.staminaCost)
                {
                    _gameStats.upgradeStat(statIndex);
                    _speaker.PlayOneShot(celebrateSfx);
                    subMoney(_gameStats.staminaCost);
                    var data = new Dictionary<string, string>
                    {
                        { "lev", curLvl + "" },
                        { "coin_type", "coin" },
                        { "method", "stamina upgrade" },
                        { "coin_num", ((int)_gameStats.staminaCost) + "" },
                        { "coin_left", (int)money + "" }
                    };
                    analytics.instance.trackEvent("gt_cost_coins", data, "tiktok");
                    Transform button = staminaCostLabel.transform.parent;
                    PoolBoss.SpawnInPool(upgradeBtnTapFx, button.position, Quaternion.identity);
                    Sequence mySequence = DOTween.Sequence();
                    mySequence.Append(sittingChar.DOScale(new Vector3(1, 1.075f, 1), .15f));
                    mySequence.Append(sittingChar.DOScale(1, .15f));
                    if (upgradeCoroutine != null)
                    {
                        StopCoroutine(upgradeCoroutine);
                    }
                    upgradeCoroutine = StartCoroutine(doUpgradeFx());
                    iOSHapticController.instance.TriggerImpactMedium();
                }
                break;
        }
        // loadData runs even when nothing was bought, refreshing cost and level labels from
        // _gameStats.
        loadData();
    }

    /// <summary>
    /// Switches between the shop and the main menu, one active at a time.
    /// </summary>
    public void showShop()
    {
        if (shopPanel.activeSelf)
        {
            shopPanel.SetActive(false);
            menuPanel.SetActive(true);
        }
        else
        {
            shopPanel.SetActive(true);
            menuPanel.SetActive(false);
        }
    }

    public void equipMask()
    {
        // Equipping a skin for real cancels any running trial, so Start will not later switch back
        // to the saved original.
        if (ES2.Exists("trial"))
        {
            ES2.Delete("trial");
        }
        ES2.Save(scrollScript._currentPage, "equippedMask");
        foreach (Transform holder in masks)
        {
            for (int j = 0; j < holder.childCount; j++)
            {
                holder.GetChild(j).gameObject.SetActive(false);
            }
            if (scrollScript._currentPage > 0)
            {
                holder.GetChild(scrollScript._currentPage - 1).gameObject.SetActive(true);
            }
        }
    }

    public void toggleTrial()
    {
        // The original skin is saved only when no trial is running, so a second trial still
        // returns to the skin from before the first.
        if(!ES2.Exists("trial"))
        {
            ES2.Save(ES2.Exists("equippedMask") ? ES2.Load<int>("equippedMask") : 0, "trial?tag=originalSkin");
        }
        ES2.Save(3, "trial?tag=trialLeft");
        ES2.Save(scrollScript._currentPage, "equippedMask");
        foreach (Transform holder in masks)
        {
            for (int j = 0; j < holder.childCount; j++)
            {
                holder.GetChild(j).gameObject.SetActive(false);
            }
            if (scrollScript._currentPage > 0)
            {
                holder.GetChild(scrollScript._currentPage - 1).gameObject.SetActive(true);
            }
        }
        showShop();
    }

    /// <summary>
    /// Same as toggleTrial but with the skin id passed in from the menu offer, and it closes the
    /// offer and starts the run instead of going back to the menu.
    /// </summary>
    public void toggleMenuTrial(int id)
    {
        if (!ES2.Exists("trial"))
        {
            ES2.Save(ES2.Exists("equippedMask") ? ES2.Load<int>("equippedMask") : 0, "trial?tag=originalSkin");
        }
        ES2.Save(3, "trial?tag=trialLeft");
        ES2.Save(id, "equippedMask");
        foreach (Transform holder in masks)
        {
            for (int j = 0; j < holder.childCount; j++)
            {
                holder.GetChild(j).gameObject.SetActive(false);
            }
            if (id > 0)
            {
                holder.GetChild(id - 1).gameObject.SetActive(true);
            }
        }
        menuSkinTrialPanel.SetActive(false);
        StartGame();
    }

    public void showRewardedAd(string param)
    {
        advertNew.instance.showRewardedVideo(param);
    }

    /// <summary>
    /// Starts a 120-second double-money period; checkCoinBooster counts it down.
    /// </summary>
    public void activateCoinBooster()
    {
        ES2.Save(120, "coinBooster");
    }

    void checkCoinBooster()
    {
        if (ES2.Exists("coinBooster"))
        {
            int timeLeft = ES2.Load<int>("coinBooster");
            // A value of 0 is still saved; the next tick gives -1 and removes the key, after which
            // the else branch shows the idle label again.
            timeLeft -= 1;
            if (timeLeft > -1)
            {
                ES2.Save(timeLeft, "coinBooster");
            }
            else
            {
                ES2.Delete("coinBooster");
            }
            // The bar eases to the new fraction over the one second until the next tick, for
            // example 60 / 120 = 0.5.
            coinBoosterFillBar.DOFillAmount(timeLeft / 120f, 1f).SetEase(Ease.Linear);
            // Integer division gives whole minutes; 75 seconds show as 01:15.
            string min = Mathf.Floor(timeLeft / 60).ToString("00");
            string sec = (timeLeft % 60).ToString("00");
            coinBoosterLabel.text = (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) ? "x2金钱 " + min + ":" + sec + " 分钟" : "x2 Money " + min + ":" + sec + " mins";
            // While a booster runs, child 2 of its button is hidden and the button cannot be
            // pressed.
            coinBoosterLabel.transform.parent.GetChild(2).gameObject.SetActive(false);
            coinBoosterLabel.transform.parent.GetComponent<Button>().interactable = false;
        }
        else
        {
            coinBoosterLabel.text = (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) ? "x2金钱 2:00 分钟" : "x2 Money 2:00 mins";
            coinBoosterLabel.transform.parent.GetChild(2).gameObject.SetActive(true);
            coinBoosterLabel.transform.parent.GetComponent<Button>().interactable = true;
        }
    }

    public void activateStaminaBooster()
    {
        ES2.Save(120, "staminaBooster");
        // Kills the pending pop-in and shrink tweens on the button started in loadData, so the
        // button stays at full size while the booster runs.
        DOTween.Kill(staminaBoosterLabel.transform.parent);
        staminaBoosterLabel.transform.parent.DOScale(1, 0);
    }

    /// <summary>
    /// Counts the stamina booster down once a second in the same way checkCoinBooster counts the
    /// coin booster.
    /// </summary>
    void checkStaminaBooster()
    {
        if (ES2.Exists("staminaBooster"))
        {
            int timeLeft = ES2.Load<int>("staminaBooster");
            timeLeft -= 1;
            if (timeLeft > -1)
            {
                ES2.Save(timeLeft, "staminaBooster");
            }
            else
            {
                ES2.Delete("staminaBooster");
            }
            staminaBoosterFillBar.DOFillAmount(timeLeft / 120f, 1f).SetEase(Ease.Linear);
            string min = Mathf.Floor(timeLeft / 60).ToString("00");
            string sec = (timeLeft % 60).ToString("00");
            staminaBoosterLabel.text = (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) ? "x2耐力 " + min + ":" + sec + " 分钟" : "x2 Stamina " + min + ":" + sec + " mins";
            staminaBoosterLabel.transform.parent.GetChild(2).gameObject.SetActive(false);
            staminaBoosterLabel.transform.parent.GetComponent<Button>().interactable = false;
        }
        else
        {
            staminaBoosterLabel.text = (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) ? "x2耐力 2:00 分钟" : "x2 Stamina 2:00 mins";
            staminaBoosterLabel.transform.parent.GetChild(2).gameObject.SetActive(true);
            staminaBoosterLabel.transform.parent.GetComponent<Button>().interactable = true;
        }
    }

    public void enableSkinTrialPanel()
    {
        skinTrialAdPanel.SetActive(false);
    }

    public void startRecording()
    {
        var data = new Dictionary<string, string>
        {
            { "lev", curLvl + "" },
            { "share_type", "screencast" },
            { "share_media", "tiktok" },
        };
        // The event name shows whether recording was started from the share-for-character panel or
        // from the record button.
        analytics.instance.trackEvent(shareForCharacterPanel.activeSelf ? "gt_share_click_pandaPopup" : "gt_share_click_recordBtn", data, "tiktok");
        recording = true;
        advertNew.instance.ScreenRecordStart();
        recordingBtn.SetActive(false);
        shareForCharacterPanel.SetActive(false);
        // Recording starts the run at once; gameOver stops it through stopRecording.
        StartGame();
    }

    void stopRecording()
    {
        advertNew.instance.ScreenRecordStop();
    }

    public void share()
    {
        advertNew.instance.DyVideoShare();
    }

    public void giveShareReward()
    {
        var data = new Dictionary<string, string>
        {
            { "lev", curLvl + "" },
            { "share_type", "screencast" },
            { "share_media", "tiktok" },
            { "result", "success" }
        };
        analytics.instance.trackEvent("gt_share_result", data, "tiktok");
        sharePanel.SetActive(false);
        // The first share gives the free character and saves freePanda; later shares pay the run's
        // reward through addMoney.
        if (ES2.Exists("freePanda")) //give money
        {
            data = new Dictionary<string, string>
            {
            { "lev", curLvl + "" },
            { "item_type", "money" },
            { "item_name", "coin" },
            { "method", "Share reward" },
            { "item_num", ((int)(makeLevelsContinous ? realDistance : distance) * _gameStats.reward * (ES2.Exists("coinBooster") ? 2 : 1)) + "" }
        };
            analytics.instance.trackEvent("gt_get_item", data, "tiktok");
            addMoney((makeLevelsContinous ? realDistance : distance) * _gameStats.reward * (ES2.Exists("coinBooster") ? 2 : 1));
        }
        else //give mask
        {
            data = new Dictionary<string, string>
            {
                { "lev", curLvl + "" },
                { "item_type", "Mask" },
                { "item_name", "Panda" },
                { "method", "Share reward" },
                { "item_num", 1 + "" }
            };
            analytics.instance.trackEvent("gt_get_item", data, "tiktok");
            ES2.Save(true, "freePanda");
            scrollScript.missionManagerScript.shareUnlock(14);
        }
    }

    /// <summary>
    /// Like loadData, it treats the presence of the key as on; toggling also sets both icons and
    /// the haptic controller.
    /// </summary>
    public void toggleHaptic()
    {
        if (PlayerPrefs.HasKey("haptic"))
        {
            PlayerPrefs.DeleteKey("haptic");
            hapticBtn.GetChild(0).gameObject.SetActive(false);
            hapticBtn.GetChild(1).gameObject.SetActive(true);
            iOSHapticController.instance.toggle = false;
        }
        else
        {
            PlayerPrefs.SetString("haptic", "on");
            hapticBtn.GetChild(0).gameObject.SetActive(true);
            hapticBtn.GetChild(1).gameObject.SetActive(false);
            iOSHapticController.instance.toggle = true;
        }
    }

    /// <summary>
    /// The sfx setting mutes or unmutes all audio through AudioListener.volume rather than single
    /// sources.
    /// </summary>
    public void toggleSfx()
    {
        if (PlayerPrefs.HasKey("sfx"))
        {
            PlayerPrefs.DeleteKey("sfx");
            sfxBtn.GetChild(0).gameObject.SetActive(false);
            sfxBtn.GetChild(1).gameObject.SetActive(true);
            AudioListener.volume = 0f;
        }
        else
        {
            PlayerPrefs.SetString("sfx", "on");
            sfxBtn.GetChild(0).gameObject.SetActive(true);
            sfxBtn.GetChild(1).gameObject.SetActive(false);
            AudioListener.volume = 1f;
        }
    }

    public void showGDPRPopup()
    {
    }

    public void setGDPR()
    {
    }
}
