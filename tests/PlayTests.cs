/*
 * Play-through tests for the game, each driving a launched session with step strings passed to Run
 * and then checking scene objects, components, saved values and UI text. Fly and Splat bundle the
 * step sequences that start and end a flight, and Until polls a condition in 1/60-second waits
 * with a frame budget. SameColor, Angle and Aim turn colours and rotations into values that can be
 * compared within tolerance. Most tests call Launch first and read state through Gc and Hero,
 * which always return whatever instances are current, so references taken before a relaunch can go
 * stale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Tests
{
    public class PlayTests : GameTest
    {
        /// <summary>
        /// Expected sky-top colours, picked by index per level zone; Bottom holds the matching
        /// bottom and finish-line colours, and the tests index both arrays separately.
        /// </summary>
        static readonly Color[] Top = { new Color(0.3f, 0.6f, 1f), new Color(1f, 0.6f, 0.3f), new Color(0.5f, 0.3f, 0.8f), new Color(0.2f, 0.8f, 0.5f), new Color(0.9f, 0.9f, 0.4f) };
        static readonly Color[] Bottom = { new Color(0.8f, 0.9f, 1f), new Color(1f, 0.85f, 0.7f), new Color(0.8f, 0.7f, 0.9f), new Color(0.7f, 1f, 0.8f), new Color(1f, 1f, 0.8f) };

        /// <summary>
        /// A property rather than a cached field, so it follows Gc after every Launch or reload.
        /// </summary>
        static Character Hero => Gc.character;

        /// <summary>
        /// Starts a run, then presses and releases the mouse to launch the character; later waits
        /// in each test count from the release.
        /// </summary>
        void Fly()
        {
            Run("wait 0.5", "send GlobalControl StartGame", "wait 0.6", "mouse down", "wait 0.4", "mouse up");
        }

        /// <summary>
        /// The collision step the splat tests use to end a run on the start chunk.
        /// </summary>
        void Splat()
        {
            Run("collide Character StartChunk 0 0 -200 0 0 -1");
        }

        /// <summary>
        /// Polls once per ~1/60 s and returns how many waits it took, so callers can assert on
        /// timing as well as outcome.
        /// </summary>
        int Until(Func<bool> condition, float seconds)
        {
            int frames = 0;
            while (!condition())
            {
                // The budget is seconds·60 waits: with seconds = 1, checks at frames 0..59 pass,
                // so up to 60 waits run and the 61st check fails with "timed out".
                Assert.True(frames++ < seconds * 60, "timed out");
                Run("wait 0.0167");
            }
            return frames;
        }

        /// <summary>
        /// Alpha is skipped, so a colour still fading in or out compares equal.
        /// </summary>
        static void SameColor(Color expected, Color actual)
        {
            Near(expected.r, actual.r);
            Near(expected.g, actual.g);
            Near(expected.b, actual.b);
        }

        /// <summary>
        /// Returns the angle in degrees between two rotations, in the range 0 to 180.
        /// </summary>
        static float Angle(Quaternion a, Quaternion b)
        {
            // The absolute dot product treats q and -q as the same rotation, so the angle never
            // comes out above 180.
            double dot = Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
            // Min(1, dot) keeps Acos away from NaN when rounding pushes dot just past 1. Example:
            // identity against a 90° turn gives dot = cos 45° ≈ 0.7071, so Acos = 45° and the
            // result is 90.
            return (float)(2 * Math.Acos(Math.Min(1, dot)) * 180 / Math.PI);
        }

        /// <summary>
        /// Builds the expected launcher rotation for a tilt in degrees: at 0 forward is (0, 1, 0);
        /// at 30 it is (-0.5, 0.866, 0); up is always Vector3.back.
        /// </summary>
        static Quaternion Aim(float angle) => Quaternion.LookRotation(new Vector3(-Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0), Vector3.back);

        [Fact]
        public void J01_Launch()
        {
            Launch(0);
            var fader = Get<Fader>("Fader");
            var fade = fader.fadeMat;
            // Before ~1.9 s the first scene stays active and the fader camera is off; by 2.05 s
            // the fade has begun.
            Run("wait 1.9");
            Assert.Equal(0, Engine.ActiveScene);
            Assert.False(fader.GetComponent<Camera>().enabled);
            Run("wait 0.15");
            Assert.True(fader.fading);
            Assert.True(fader.GetComponent<Camera>().enabled);
            // At the moment the scene changes the fade must still be nearly opaque, so the switch
            // happens behind it.
            Until(() => Engine.ActiveScene != 0, 1);
            Assert.True(fade.color.a > 0.9f);
            Assert.NotNull(Obj("GlobalControl"));
            Run("wait 0.5");
            Assert.Equal(0f, fade.color.a);
            Assert.False(fader.fading);
            Assert.False(fader.GetComponent<Camera>().enabled);
            Assert.Equal(1, Engine.ActiveScene);
        }

        [Fact]
        public void J02_MainMenuOnLoad()
        {
            // Seeds a returning player before Launch so the menu is built from saved values rather
            // than defaults.
            Seed("money", 2500d);
            Seed("level", 3);
            Seed("highScore", 250f);
            Seed("power?tag=level", 2);
            Seed("stamina?tag=level", 15);
            Seed("equippedMask", 5);
            PlayerPrefs.SetString("firstTime", "done");
            Launch();
            Run("wait 0.1");
            Assert.Equal("$2500", Text("MoneyLabel"));
            Assert.Equal("3", Text("LevelLabel"));
            // The level-3 target is 300·1.1^4 = 300·1.4641 ≈ 439.2, shown rounded as "439 m".
            Assert.Equal("439 m", Text("XpLabel"));
            Assert.Equal("250 m", Text("HighScoreLabel"));
            // The bar is high score over the current target: 250 / 439.2 ≈ 0.569. Passing 1.1f
            // makes the expected value use the float-rounded base.
            Near(250 / (300 * Math.Pow(1.1f, 4)), Get<Slider>("HighScoreBar").value);
            // Power level 2 costs 100·1.1 = 110, the same value the upgrade test checks after one
            // purchase.
            Assert.Equal("$ 110", Text("PowerCost"));
            Assert.Equal("2", Text("PowerLevel"));
            Assert.Equal("$ 120", Text("RewardCost"));
            Assert.Equal("1", Text("RewardLevel"));
            Assert.Equal("$ 1K", Text("StaminaCost"));
            Assert.Equal("15", Text("StaminaLevel"));
            SameColor(Top[2], Gc.skyboxMat.GetColor("_TopColor"));
            SameColor(Bottom[2], Gc.skyboxMat.GetColor("_BottomColor"));
            SameColor(Bottom[2], Gc.puddleMat.color);
            SameColor(Bottom[2], Gc.trampolineMat.color);
            SameColor(Bottom[3], Gc.finishLineMat.color);
            foreach (var holder in Gc.masks)
            {
                // With equippedMask 5 each holder's child 4 is active and child 0 is off, so the
                // expected child index is one below the saved value.
                Assert.True(holder.GetChild(4).gameObject.activeSelf);
                Assert.False(holder.GetChild(0).gameObject.activeSelf);
            }
            Assert.True(Active("HapticButton/Off"));
            Assert.False(Active("HapticButton/On"));
            // The seeded save leaves haptics and sound off, which must show on both buttons and in
            // the listener volume of 0.
            Assert.False(iOSHapticController.instance.toggle);
            Assert.True(Active("SfxButton/Off"));
            Assert.False(Active("SfxButton/On"));
            Assert.Equal(0f, AudioListener.volume);
        }

        [Fact]
        public void J02_FreshSaveShowsDefaults()
        {
            Launch();
            Run("wait 0.1");
            Assert.Equal("$1000", Text("MoneyLabel"));
            Assert.Equal("1", Text("LevelLabel"));
            Assert.Equal("300 m", Text("XpLabel"));
            // Without a saved high score the progress bar stays hidden.
            Assert.False(Active("HighScoreBar"));
            SameColor(Top[0], Gc.skyboxMat.GetColor("_TopColor"));
            Assert.True(Active("HapticButton/On"));
            Assert.True(Active("SfxButton/On"));
            Assert.Equal(1f, AudioListener.volume);
            Assert.All(Gc.masks, h => Assert.False(h.GetChild(0).gameObject.activeSelf));
        }

        [Fact]
        public void J03_StartARun()
        {
            Launch();
            var cam = Obj("MainCamera").transform;
            Run("wait 0.5");
            var initial = cam.rotation;
            Run("send GlobalControl StartGame");
            Assert.False(Active("MenuPanel"));
            Assert.True(Active("GamePanel"));
            Assert.False(GlobalControl.menuOn);
            Run("wait 0.25");
            Assert.InRange(Gc.startTime, 0.01f, 0.99f);
            Assert.True(Active("StartObjects"));
            // Sampled mid-transition, 0.25 s after StartGame.
            float blending = Angle(initial, cam.rotation);
            Run("wait 0.35");
            Assert.False(Active("StartObjects"));
            Assert.True(Gc.startTime <= 0);
            // The mid-transition angle must be at least 1° from the start and at least 1° short of
            // the final angle, which proves the camera blends rather than snaps.
            Assert.InRange(blending, 1f, Angle(initial, cam.rotation) - 1f);
        }

        [Fact]
        public void J04_AimAndLaunch()
        {
            Launch();
            var top = Obj("Top").transform;
            // Holding both axes before StartGame must not tilt the launcher; it stays at Aim(0).
            Run("wait 0.5", "axis Horizontal 1", "axis Vertical 1", "wait 0.5");
            Assert.True(Angle(Aim(0), top.localRotation) < 0.5f);
            // Three seconds of held input after the start tilt Top to 30°, and Bearings follows at
            // half of that, 15°.
            Run("send GlobalControl StartGame", "wait 3");
            Assert.True(Angle(Aim(30), top.localRotation) < 0.5f);
            Assert.True(Angle(Aim(15), Obj("Bearings").transform.localRotation) < 0.5f);
            var bucket = Obj("Bucket").transform;
            var aimed = bucket.localRotation;
            Run("axis Horizontal 0", "axis Vertical 0", "mouse down");
            // The launch counts as done once the character is unparented, which must happen within
            // one second of the press.
            Until(() => Hero.transform.parent == null, 1);
            Near(70, Hero.rb.velocity.magnitude, 1.5);
            // The bucket must have swung more than 100° from its aimed pose by the time of
            // release.
            Assert.True(Angle(aimed, bucket.localRotation) > 100);
            Assert.False(Hero.rb.isKinematic);
            Assert.True(Hero.launched);
            Assert.False(Active("FakeCharacter"));
            Assert.Same(Hero.transform, Get<CameraControl>("MainCamera").target);
            Assert.True(Get<AudioSource>("LaunchSnd").isPlaying);
            Assert.Contains("ImpactHeavy", iOSHapticController.instance.Felt);
            // After release, steering input no longer moves the launcher: Top stays at 30°.
            Run("axis Horizontal -1", "wait 1");
            Assert.True(Angle(Aim(30), top.localRotation) < 0.5f);
            float handX = Obj("Hand").transform.localPosition.x;
            Run("wait 0.5");
            Assert.NotEqual(handX, Obj("Hand").transform.localPosition.x);
            Run("wait 3");
            Assert.True(Active("Tutorial"));
            Run("wait 1.5");
            Assert.False(Active("Tutorial"));
        }

        [Fact]
        public void J05_FlightAndScore()
        {
            Launch();
            Fly();
            Run("wait 1.5");
            // Distance is read once so the label, saved high score and level bar can all be
            // checked against the same number.
            float d = Gc.distance;
            Assert.True(d > 50);
            Assert.Equal(d.ToString("F0") + " m", Text("DistanceText"));
            // On a first run any distance is a new high score, so the saved value equals it
            // exactly.
            Assert.Equal(d, ES2.Load<float>("highScore"));
            // At level 1 the target is 300, so 150 m should fill the bar to 0.5.
            Near(d / 300f, Get<Slider>("LevelBar").value, 0.001);
            Assert.InRange(Get<Image>("StaminaBar").fillAmount, 0.2f, 0.8f);
            Assert.InRange(Hero.flyTime, 0.1f, 2.9f);
            Assert.True(Gc.wind.volume > 0.1f);
            Assert.InRange(Obj("MainCamera").transform.position.z, Hero.transform.position.z - 20, Hero.transform.position.z);
            var vignette = Get<VignetteAndChromaticAberration>("MainCamera");
            Assert.False(vignette.enabled);
            Run("wait 1");
            Assert.True(Gc.distance > d + 40);
            Run("wait 3");
            // Stamina is spent by about 5.5 s after launch; once it is gone, forward speed must
            // fall by more than 15% over one second.
            Assert.True(Gc.stamina <= 0);
            float vz = Hero.rb.velocity.z;
            Run("wait 1");
            Assert.True(Hero.rb.velocity.z < vz * 0.85f);
            // Forcing a high forward speed must switch on the vignette and widen the field of view
            // beyond 95.
            Hero.rb.velocity = new Vector3(0, 0, 180);
            Run("wait 0.2");
            Assert.True(vignette.enabled);
            Assert.True(Obj("MainCamera").GetComponent<Camera>().fieldOfView > 95);
        }

        [Fact]
        public void SwipeSteersWhateverFrameThePressFallsOn()
        {
            Launch();
            Fly();
            Run("wait 1");
            for (int i = 0; i < 6; i++)
            {
                float x = Hero.transform.position.x;
                int dir = i % 2 == 0 ? 1 : -1;
                // Each press-and-drag spans two ~1/30 s waits, and the direction alternates: even
                // passes drag right to x = 400, odd passes left to x = 0.
                Run("mouse down 200 100", "wait 0.0333", $"mouse down {200 + dir * 200} 100", "wait 0.0333");
                // Only the sign of the sideways change is checked, so any steering amount passes
                // as long as it follows the drag.
                Assert.Equal(dir, Math.Sign(Hero.transform.position.x - x));
                Run("mouse up", "wait 0.05");
            }
        }

        [Fact]
        public void J06_Jump()
        {
            Launch();
            Fly();
            // The first Jump press arms a full charge; the run then waits up to 20 s for the
            // character to stop.
            Run("wait 1", "button Jump", "wait 0.1");
            Assert.Equal(1f, Hero.jumpPower);
            Until(() => Hero.velMag == 0, 20);
            Assert.Equal(1f, Get<Slider>("JumpMeter").value);
            Assert.Equal(new Color(0.1f, 0.8f, 1f, 1f), Get<Image>("MeterFill").color);
            // A second press fires the jump with about 7.2 upward and 7.5 forward, then dims the
            // meter to half-transparent white.
            Run("button Jump", "wait 0.05");
            Near(7.2, Hero.rb.velocity.y, 0.15);
            Near(7.5, Hero.rb.velocity.z, 0.1);
            Assert.True(Get<AudioSource>("JumpSnd").isPlaying);
            Assert.Equal(new Color(1f, 1f, 1f, 0.5f), Get<Image>("MeterFill").color);
            Run("wait 1");
            // One second later the meter has restarted from near zero, at about 0.02.
            Near(0.02, Get<Slider>("JumpMeter").value, 0.002);
            Until(() => Hero.transform.position.y < 1, 2);
            Run("button Jump", "wait 0.05");
            // Once the character is back near the ground, pressing Jump again must not give a real
            // jump.
            Assert.True(Hero.rb.velocity.y < 1);
        }

        [Fact]
        public void J07_PickupsAndHits()
        {
            Launch();
            Fly();
            Run("wait 1");
            float vy = Hero.rb.velocity.y;
            Run("trigger Character Trampoline(Clone)");
            // Trampoline bounce is three times the larger of 10 and the incoming vertical speed:
            // vy = -4 gives 30, vy = -12 gives 36.
            Near(Mathf.Max(10, Mathf.Abs(vy)) * 3, Hero.rb.velocity.y);
            Assert.Equal(1, ES2.Load<int>("trampoline"));
            var bomb = Obj("Bomb(Clone)");
            var v = Hero.rb.velocity;
            Run("trigger Character Bomb(Clone)");
            Assert.False(bomb.activeSelf);
            Assert.True(Hero.rb.velocity.y > v.y && Hero.rb.velocity.z > v.z);
            // The shared explosion object is moved to the bomb that was hit before that bomb is
            // hidden.
            Assert.Equal(bomb.transform.position, GlobalControl.bombExplosion.transform.position);
            Assert.Equal(1, ES2.Load<int>("tnt"));
            Assert.Contains("Hard Hit", Hero.anim.Triggers);
            // Computed before the pickup because distance keeps growing; e.g. 150 m of a 300 m
            // target gives 1.5, and anything past the target caps at 3.
            float share = Mathf.Clamp((float)(Gc.distance / Gc.xp) * 3, 0, 3);
            Run("trigger Character Jetpack(Clone)");
            // Jetpack time is a base of 3 plus that progress share, so 150 of 300 gives 4.5.
            Near(3 + share, Hero.jetpackTime, 0.05);
            Assert.True(Active("Spine2/Jetpack"));
            Assert.Equal(1, ES2.Load<int>("jetpack"));
            Run("wait 0.5");
            Assert.True(Hero.jetpackTime > 2);
            // A downward collision with the ground chunk cancels the jetpack and hides its model.
            Run("collide Character StartChunk 0 -50 0");
            Assert.Equal(0f, Hero.jetpackTime);
            Assert.False(Active("Spine2/Jetpack"));
        }

        [Fact]
        public void J07_AirObstacleMudAndMasks()
        {
            Seed("equippedMask", 17);
            Seed("power?tag=level", 11);
            Launch();
            Fly();
            Run("wait 2.5");
            float fly = Hero.flyTime;
            var obstacle = Obj("AirObstacle");
            Run("trigger Character AirObstacle");
            // Hitting an air obstacle halves the remaining fly time and deactivates the obstacle.
            Near(fly / 2, Hero.flyTime);
            Assert.False(obstacle.activeSelf);
            Run("collide Character StartChunk 0 -20 10");
            Assert.False(Get<AudioSource>("MudSnd").isPlaying);
            Assert.Equal("Smoke", Hero.mainRend.sharedMaterial.name);
            Run("collide Character Mud 0 -20 10");
            Assert.True(Get<AudioSource>("MudSnd").isPlaying);
            Assert.Equal("BurnMudSkin", Hero.mainRend.sharedMaterial.name);
            Assert.True(Get<ParticleSystem>("MudSplat").isPlaying);
            var v = Hero.rb.velocity;
            var bomb = Obj("Bomb(Clone)").transform.position;
            // The bomb push scales with how far ahead of the bomb the character is, clamped to
            // 0.3–0.9; directly ahead gives 0.9, so 80·0.9 = 72 is added.
            float f = Mathf.Clamp(Vector3.Dot(Vector3.forward, (Hero.transform.position - bomb).normalized), 0.3f, 0.9f);
            Run("trigger Character Bomb(Clone)");
            // Expected forward speed is the magnitude before the hit plus the scaled push.
            Near(Mathf.Abs(v.z) + 80 * f, Hero.rb.velocity.z, 0.05);
            // The two jetpack pickups compare mask 17 against mask 15: only after 15 is saved does
            // a jetpack push jetpackTime above 6.
            Run("send GlobalControl equipMask");
            Run("trigger Character Jetpack(Clone)");
            Assert.True(Hero.jetpackTime < 6.01f);
            ES2.Save(15, "equippedMask");
            Run("trigger Character Jetpack(Clone)");
            Assert.True(Hero.jetpackTime > 6);
        }

        [Fact]
        public void J07_MudLandingAndDrag()
        {
            Launch();
            Fly();
            Until(() => Hero.transform.position.y < 1, 20);
            Assert.True(Get<AudioSource>("MudSnd").isPlaying);
            // Waits for the descent and then for vertical speed to reach exactly 0, the moment the
            // character settles into the mud.
            Until(() => Hero.rb.velocity.y < 0, 1);
            Until(() => Hero.rb.velocity.y == 0, 1);
            float vz = Hero.rb.velocity.z;
            Run("wait 0.1");
            // Mud drag must remove more than 30% of forward speed within 0.1 s.
            Assert.True(Hero.rb.velocity.z < vz * 0.7f);
        }

        [Fact]
        public void J08_RunEnd()
        {
            Launch(seed: 24);
            Fly();
            Until(() => Gc.done, 20);
            Assert.True(Hero.transform.position.y < -30);
            Assert.True(Gc.holeFall);
            Assert.True(Get<AudioSource>("HoleFall").isPlaying);
            float d = Gc.distance;
            // The game-over panel must appear between 1.3 s and 1.7 s after the run ends, while
            // the recorded distance stays frozen.
            Run("wait 1.3");
            Assert.False(Active("GameoverPanel"));
            Run("wait 0.4");
            Assert.True(Active("GameoverPanel"));
            Assert.Equal(d, Gc.distance);
            // Both single-reward labels show distance times the reward stat; the 2x label shows
            // twice that.
            string one = "$" + abbrevationUtility.convert(d * Gc._gameStats.reward);
            Assert.Equal(one, Text("Money1"));
            Assert.Equal(one, Text("Money2"));
            Assert.Equal("$" + abbrevationUtility.convert(d * Gc._gameStats.reward * 2), Text("Money2x"));
            Assert.Equal(1, ES2.Load<int>("gamePlayCount"));
        }

        [Fact]
        public void J09_CollectMoney()
        {
            Launch();
            Fly();
            Run("wait 1");
            Splat();
            Run("wait 2");
            var gc = Gc;
            double d = gc.distance;
            // Collecting the single reward adds d to the starting 1000 and stores d truncated as
            // moneyEarned.
            Run("send GlobalControl giveGameoverMoney 1");
            Near(1000 + d, ES2.Load<double>("money"), 0.001);
            Assert.Equal((int)d, ES2.Load<int>("moneyEarned"));
            Assert.False(Active("GameoverPanel"));
            Assert.Equal("$" + (1000 + d).ToString("F0"), Text("MoneyLabel"));
            // Gc still refers to the same instance after 0.8 s and to a new one by 1.2 s, and the
            // money label survives the swap.
            Run("wait 0.8");
            Assert.Same(gc, Gc);
            Run("wait 0.4");
            Assert.NotSame(gc, Gc);
            Assert.Equal("$" + (1000 + d).ToString("F0"), Text("MoneyLabel"));
        }

        [Fact]
        public void J09_DoubleButtonAndCoinBooster()
        {
            Seed("coinBooster", 120);
            Launch();
            Fly();
            Run("wait 1");
            Splat();
            Run("wait 2");
            double d = Gc.distance;
            // The seeded coin booster doubles the shown reward, so the single label is d·2 and the
            // 2x button pays d·4.
            Assert.Equal("$" + abbrevationUtility.convert(d * 2), Text("Money1"));
            Assert.Equal("$" + abbrevationUtility.convert(d * 4), Text("Money2x"));
            Run("send GlobalControl giveGameoverMoney 2");
            Near(1000 + d * 4, ES2.Load<double>("money"), 0.001);
            // Truncation happens before doubling: d = 123.7 gives 247.4, truncated to 247, then
            // 494.
            Assert.Equal((int)(d * 2) * 2, ES2.Load<int>("moneyEarned"));
        }

        [Fact]
        public void J10_LevelUp()
        {
            Launch();
            Fly();
            Until(() => Gc.curLvl == 2, 10);
            // The level-up fires as distance crosses the 300 m target, within 2 m.
            Assert.InRange(Gc.distance, 300, 302);
            Assert.Equal(2, ES2.Load<int>("level"));
            Assert.Equal("2", Text("LevelLabel"));
            // xp stays at the old target for the rest of the run; the new target appears only
            // after relaunch.
            Assert.Equal(300, Gc.xp);
            Assert.True(Active("LevelupFx"));
            Assert.True(Active("Banner/English"));
            Assert.False(Active("Banner/Chinese"));
            // About 1 s after the level-up, the zone colours move to Top[1] and Bottom[2].
            Run("wait 1.05");
            SameColor(Top[1], Gc.skyboxMat.GetColor("_TopColor"));
            SameColor(Bottom[2], Gc.finishLineMat.color);
            Run("wait 0.3");
            Assert.False(Active("LevelupFx"));
            Assert.Equal(Vector3.one * 1.25f, Obj("Banner/English").transform.localScale);
            Assert.Equal(1f, Get<Image>("Banner/English").color.a);
            // Relaunching at level 2 shows the new target, 300·1.1^3 ≈ 399.3, as "399 m".
            Launch();
            Run("wait 0.05");
            Assert.Equal("399 m", Text("XpLabel"));
        }

        [Fact]
        public void ContinuousLevelUpKeepsTheRunGoing()
        {
            Launch();
            Run("wait 0.05");
            // Set after the first frame so it applies to this run; a play count of 2 is saved
            // before the flight.
            Gc.makeLevelsContinous = true;
            ES2.Save(2, "gamePlayCount");
            Fly();
            Until(() => Gc.curLvl == 2, 10);
            Assert.True(Hero.flyTime < 1);
            Assert.False(Active("ShareForCharacterPanel"));
            Assert.Equal("399 m", Text("XpLabel"));
            // With continuous levels, distance restarts near 0 at the level-up and flight carries
            // on into the new target.
            Assert.InRange(Gc.distance, 0, 2);
        }

        [Fact]
        public void RunEnd_StoppedOnGroundAndSplatWithOneGameOver()
        {
            Launch();
            Fly();
            // Waits for a ground stop with no splat or hole, then checks that the run ends about
            // one second later.
            Until(() => Hero.groundMoveForce == 0 && Hero.velMag < 0.5f, 20);
            Assert.InRange(Hero.transform.position.y, 0.5f, 1f);
            // Until's return value is the frame count: 58–64 waits is roughly one second at 60 per
            // second.
            Assert.InRange(Until(() => Gc.done, 2), 58, 64);
            Assert.False(Gc.holeFall || Gc.splatDeath);
            Run("wait 1.4");
            Assert.False(Gc.isGameover);
            Run("wait 0.2");
            Assert.True(Gc.isGameover);
            Run("wait 3");
            // After the first run ends, the play count and the game-over count must both be
            // exactly 1.
            Assert.Equal(1, ES2.Load<int>("gamePlayCount"));
            Assert.Equal(1, advertNew.instance.gameOverCount);

            Launch();
            Fly();
            Run("wait 0.5");
            Splat();
            Assert.True(Hero.splatted);
            Assert.True(Active("BloodSplat"));
            Run("wait 0.05");
            Assert.True(Gc.done && Gc.splatDeath && !Gc.holeFall);
            Assert.False(Hero.gameObject.activeSelf);
            float d = Gc.distance;
            Run("wait 1.4");
            Assert.False(Active("GameoverPanel"));
            Run("wait 3");
            Assert.True(Active("GameoverPanel"));
            Assert.Equal(d, Gc.distance);
            // The splat must give exactly one NotificationError haptic entry.
            Assert.Single(iOSHapticController.instance.Felt, h => h == "NotificationError");
        }

        [Fact]
        public void Upgrades_ValuesByLevelAfterSaveAndReload()
        {
            Launch();
            Run("wait 0.05");
            var s = Gc._gameStats;
            // Tuples compare level, cost and value in one assertion; level 1 holds the base
            // values.
            Assert.Equal((1, 100d, 3d), (s.powerLevel, s.powerCost, s.power));
            Assert.Equal((1, 120d, 1d), (s.rewardLevel, s.rewardCost, s.reward));
            Assert.Equal((1, 150d, 5d), (s.staminaLevel, s.staminaCost, s.stamina));
            Assert.Equal(5f, Gc.stamina);
            Run("send GlobalControl upgradeStat 1", "send GlobalControl upgradeStat 2", "send GlobalControl upgradeStat 3");
            Assert.Equal(2, ES2.Load<int>("power?tag=level"));
            Assert.Equal(2, ES2.Load<int>("reward?tag=level"));
            Assert.Equal(2, ES2.Load<int>("stamina?tag=level"));
            Launch();
            Run("wait 0.05");
            s = Gc._gameStats;
            // One purchase multiplies each cost by its factor (1.1f, 1.12f, 1.15f) and each value
            // by 1.1, e.g. power 3 becomes 3.3.
            Near(100 * (double)1.1f, s.powerCost, 1e-6);
            Near(3.3, s.power, 1e-6);
            // After reload the character's fly time comes from the power stat, and Gc.stamina from
            // the stamina stat.
            Near(s.power, Hero.flyTime, 1e-4);
            Near(120 * (double)1.12f, s.rewardCost, 1e-6);
            Near(1.1, s.reward, 1e-6);
            Near(150 * (double)1.15f, s.staminaCost, 1e-6);
            Near(5.5, s.stamina, 1e-6);
            Near(5.5, Gc.stamina, 1e-4);
            // 120·1.12 = 134.4, shown as "$ 134".
            Assert.Equal("$ 134", Text("RewardCost"));
            // Seeding level 1 again must restore the base cost and value, so the stats depend only
            // on the saved level.
            Seed("power?tag=level", 1);
            Launch();
            Run("wait 0.05");
            Assert.Equal(1, Gc._gameStats.powerLevel);
            Near(100, Gc._gameStats.powerCost, 1e-3);
            Near(3, Gc._gameStats.power, 1e-6);
        }

        [Fact]
        public void LevelTargets_ByLevel()
        {
            Launch();
            Run("wait 0.05");
            Assert.Equal(300, Gc.xp);
            // Each tuple lists a seeded level and the expected sky index and finish-colour index.
            foreach (var (level, zone, finish) in new[] { (1, 0, 1), (5, 4, 4), (7, 1, 2) })
            {
                Seed("level", level);
                Launch();
                Run("wait 0.05");
                // With a seeded level the target is 300·1.1^(level+1): level 1 gives 363, level 5
                // ≈ 531.5, level 7 ≈ 643.1.
                Near(300 * Math.Pow(1.1f, level + 1), Gc.xp, 1e-6);
                Assert.Equal(Gc.xp.ToString("F0") + " m", Text("XpLabel"));
                SameColor(Top[zone], Gc.skyboxMat.GetColor("_TopColor"));
                SameColor(Bottom[finish], Gc.finishLineMat.color);
            }
        }
    }
}
