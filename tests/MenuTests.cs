/*
 * End-to-end menu and gameplay tests that boot scene 1 in a Session, drive it with text commands
 * (send, wait, mouse, key, load, lang, collide) and check saved ES2 values, UI text and object
 * state. Boot launches and lets 0.1 s pass. Fly starts a run and holds the mouse for half a
 * second. Step advances one frame at a time with a check after each frame. Several tests call Boot
 * again to relaunch over the same save folder, so values saved in one launch are read by the next.
 * Private LevelChunkManager state is read through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DarkTonic.PoolBoss;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        /// <summary>
        /// lang is sent before the 0.1 s wait, so the frames run during that wait already use the
        /// chosen language.
        /// </summary>
        void Boot(bool dev = false, string lang = null)
        {
            Launch(1, dev);
            if (lang != null)
            {
                Run("lang " + lang);
            }
            Run("wait 0.1");
        }

        /// <summary>
        /// StartGame, a one-second pause, then a half-second press and release; seconds is extra
        /// time after the release, so Fly(0) returns just as the character is launched.
        /// </summary>
        void Fly(float seconds)
        {
            Run("send GlobalControl StartGame", "wait 1", "mouse down", "wait 0.5", "mouse up", "wait " + seconds);
        }

        /// <summary>
        /// Advances one Session.FrameTime per iteration and runs the check after each frame, so a
        /// test can catch states that one long wait would pass over.
        /// </summary>
        void Step(int frames, Action each)
        {
            for (int i = 0; i < frames; i++)
            {
                Session.Wait(Host.Session.FrameTime);
                each();
            }
        }

        /// <summary>
        /// activeChunks is private, so it is read by reflection; each entry is handled as a plain
        /// object, and its public chunkComponent field gives the LevelChunk. List order is kept:
        /// the tests treat index 0 as the rearmost chunk and ^1 as the frontmost.
        /// </summary>
        static List<LevelChunk> Chunks()
        {
            var list = (IList)typeof(LevelChunkManager).GetField("activeChunks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<LevelChunkManager>("LevelChunkManager"));
            return list.Cast<object>().Select(c => (LevelChunk)c.GetType().GetField("chunkComponent").GetValue(c)).ToList();
        }

        static float Z(string name) => Obj(name).transform.position.z;

        /// <summary>
        /// A mask counts as worn only when both its Head copy and its FakeCharacter copy are
        /// active.
        /// </summary>
        static bool Worn(int mask) => Obj("Head/Masks/Mask" + mask).activeSelf && Obj("FakeCharacter/Masks/Mask" + mask).activeSelf;

        /// <summary>
        /// Buying power once: the cost of 100 shown comes off a starting 1000, leaving 900, and the
        /// next cost is 110 (100 × 1.1). Badge 6 is how many power levels 900 pays for in a row:
        /// 110 + 121 + 133.1 + 146.41 + 161.05 + 177.16 = 848.72, and a seventh at 194.87 would go
        /// past 900.
        /// </summary>
        [Fact]
        public void J11_Upgrades()
        {
            Boot();
            Assert.Equal("$ 100", Text("PowerCost"));
            Run("send GlobalControl upgradeStat 1", "send GlobalControl showUpgradePanel @StaminaPanel");
            Assert.Equal(2, ES2.Load<int>("power?tag=level"));
            Assert.Equal(900, ES2.Load<double>("money"));
            Assert.Equal("$900", Text("MoneyLabel"));
            Assert.Equal("2", Text("PowerLevel"));
            Assert.Equal("$ 110", Text("PowerCost"));
            Assert.Equal("6", Text("PowerBadge/Count"));
            Assert.True(Get<Button>("PowerButton").interactable);
            Assert.Contains("ImpactMedium", iOSHapticController.instance.Felt);
            Assert.True(Active("StaminaPanel"));
            Assert.False(Active("PowerPanel"));
            Assert.False(Active("RewardPanel"));
        }

        /// <summary>
        /// Costs follow base × growth^(level − 1), printed rounded: power 100 × 1.1^4 = 146.41,
        /// reward 120 × 1.12^6 = 236.86, stamina 150 × 1.15^2 = 198.38. Badges count the purchases
        /// 700 covers in a row: power 146.41 + 161.05 + 177.16 + 194.87 = 679.49 gives 4, reward
        /// 236.86 + 265.28 = 502.14 gives 2, stamina 198.38 + 228.13 + 262.35 = 688.86 gives 3.
        /// </summary>
        [Fact]
        public void UpgradeCostsChargeAndBadgesCountPerStat()
        {
            Seed("money", 700.0);
            Seed("power?tag=level", 5);
            Seed("reward?tag=level", 7);
            Seed("stamina?tag=level", 3);
            Boot();
            Assert.Equal(new[] { "$ 146", "$ 237", "$ 198" }, new[] { Text("PowerCost"), Text("RewardCost"), Text("StaminaCost") });
            Assert.Equal(new[] { "4", "2", "3" }, new[] { Text("PowerBadge/Count"), Text("RewardBadge/Count"), Text("StaminaBadge/Count") });

            // 3 is stamina and 2 is reward, leaving 700 − 198.38 − 236.86 = 264.77. The next
            // reward cost, 265.28, is now half a unit out of reach, so its badge hides and its
            // button is disabled, while power (146.41) and stamina (228.13) can each still be
            // bought once.
            Run("send GlobalControl upgradeStat 3", "send GlobalControl upgradeStat 2");
            Assert.Equal(700 - 150 * Math.Pow(1.15f, 2) - 120 * Math.Pow(1.12f, 6), ES2.Load<double>("money"), 6);
            Assert.Equal("$ 265", Text("RewardCost"));
            Assert.Equal("$ 228", Text("StaminaCost"));
            Assert.Equal("1", Text("PowerBadge/Count"));
            Assert.Equal("1", Text("StaminaBadge/Count"));
            Assert.False(Active("RewardBadge"));
            Assert.False(Get<Button>("RewardButton").interactable);
            Assert.True(Get<Button>("StaminaButton").interactable);

            // This reward purchase is refused: the level stays at 8 from the earlier buy, and the
            // balance still reads $265, which is 264.77 rounded.
            Run("send GlobalControl upgradeStat 2");
            Assert.Equal(8, ES2.Load<int>("reward?tag=level"));
            Assert.Equal("$265", Text("MoneyLabel"));
        }

        [Fact]
        public void AbbreviatesNumbers()
        {
            // Expected pattern: up to 1000 a value is rounded to a whole number (999.6 gives
            // 1000); above that a unit letter is used, with one decimal only below ten units, and
            // digits are cut rather than rounded, so 15500 gives 15K and 999999 gives 999K.
            string[] got = new[] { 0, 999.6, 1000, 1001, 1234, 15500, 999999, 1234567, 1e9, 2.5e12 }.Select(abbrevationUtility.convert).ToArray();
            Assert.Equal(new[] { "0", "1000", "1000", "1K", "1.2K", "15K", "999K", "1.2M", "1B", "2.5T" }, got);
        }

        /// <summary>
        /// With level 6 seeded, the course must start at z 20, lay its chunks end to end, cover at
        /// least 400 units, put every active trampoline or bomb on one of its chunk's spawn points,
        /// and place the finish line near 300 × 1.1^7 ≈ 584.6 (within 2) at height 35.
        /// </summary>
        [Fact]
        public void J12_CourseStreaming()
        {
            Seed("level", 6);
            Seed("power?tag=level", 11);
            Boot();
            var chunks = Chunks();
            Near(20, chunks[0].transform.position.z, 0.01);
            for (int i = 1; i < chunks.Count; i++)
            {
                Near(chunks[i - 1].transform.position.z + chunks[i - 1].length, chunks[i].transform.position.z, 0.01);
            }
            Assert.True(chunks.Sum(c => c.length) >= 400);
            foreach (var c in chunks)
            {
                var points = c.itemSpawnPoints.Select(p => p.point).ToList();
                // Enumerating a Transform visits its direct children; only active items named
                // Trampoline or Bomb must lie within 0.01 of a spawn point.
                foreach (Transform item in c.transform)
                {
                    if (item.gameObject.activeSelf && (item.name.StartsWith("Trampoline") || item.name.StartsWith("Bomb")))
                    {
                        Assert.Contains(points, p => Vector3.Distance(p, item.localPosition) < 0.01f);
                    }
                }
                // Each chunk's Sides renderer is off while its Side2 child stays active; the near
                // LOD renderer is on for the first chunk and the far one for the last.
                Assert.False(c.transform.Find("Sides").GetComponent<MeshRenderer>().enabled);
                Assert.True(c.transform.Find("Sides/Side2").gameObject.activeSelf);
            }
            Assert.True(chunks[0].transform.Find("SideLod").GetComponent<MeshRenderer>().enabled);
            Assert.True(chunks[^1].transform.Find("SideLod/SideLodFar").GetComponent<MeshRenderer>().enabled);
            Near(300 * Math.Pow(1.1f, 7), Z("FinishLine"), 2);
            Assert.Equal(35, Obj("FinishLine").transform.position.y);

            // After 2.5 s of flight, the first air obstacle is 300 to 401 units ahead. Fifteen
            // seconds later it is either inactive or still ahead, no clone is more than 51 units
            // behind, and the chunk list has moved forward past z 20 while still spanning the
            // character.
            Fly(2.5f);
            var first = PoolBoss.PoolItemInfoByName("AirObstacle").SpawnedClones[0];
            Assert.InRange(first.position.z - Z("Character"), 300, 401);
            Run("wait 15");
            float pz = Z("Character");
            Assert.True(!first.gameObject.activeSelf || first.position.z > pz, $"{first.position.z} {pz} {Gc.done} {Gc.distance}");
            Assert.All(PoolBoss.PoolItemInfoByName("AirObstacle").SpawnedClones, t => Assert.True(t.position.z > pz - 51));
            chunks = Chunks();
            Assert.True(chunks[0].transform.position.z > 20);
            Assert.InRange(pz, chunks[0].transform.position.z, chunks[^1].transform.position.z + chunks[^1].length);
            // Active jetpacks may drift on x within their movement bounds but must stay at the
            // bounds' centre on y and z.
            foreach (var jet in chunks.Select(c => c.jetpackComponent).Where(j => j.gameObject.activeSelf))
            {
                var b = jet.movementBounds;
                Near(b.center.x, jet.transform.position.x, b.extents.x + 0.01);
                Near(b.center.y, jet.transform.position.y, 0.01);
                Near(b.center.z, jet.transform.position.z, 0.01);
            }
        }

        /// <summary>
        /// Records the target difficulty and the chunk difficulty each time a new frontmost chunk
        /// appears, over 60 × 36 steps. The first time the character is behind z 0 after more than
        /// 1500 units flown, the world must have shifted back: the start chunk is hidden, the
        /// finish line is near −2700, and the chunks and air obstacles have moved with the
        /// character.
        /// </summary>
        [Fact]
        public void ChunksFollowDifficultyAndWorldShiftsBack()
        {
            Seed("power?tag=level", 21);
            Seed("stamina?tag=level", 21);
            Boot();
            var manager = Get<LevelChunkManager>("LevelChunkManager");
            var target = typeof(LevelChunkManager).GetField("targetDifficulty", BindingFlags.NonPublic | BindingFlags.Instance);
            var picks = new List<(float target, int difficulty)>();
            LevelChunk last = Chunks()[^1];
            bool shifted = false;
            Fly(0);
            Step(60 * 36, () =>
            {
                var now = Chunks()[^1];
                // Compared by reference, so a chunk counts as new whenever the frontmost object
                // differs from the one last seen.
                if (now != last)
                {
                    last = now;
                    picks.Add(((float)target.GetValue(manager), now.difficulty));
                }
                if (!shifted && Z("Character") < 0 && Gc.distance > 1500)
                {
                    shifted = true;
                    Assert.False(Obj("StartChunk").activeSelf);
                    Assert.InRange(Z("FinishLine"), -2710, -2690);
                    var chunks = Chunks();
                    Assert.InRange(Z("Character"), chunks[0].transform.position.z, chunks[^1].transform.position.z + chunks[^1].length);
                    Assert.All(PoolBoss.PoolItemInfoByName("AirObstacle").SpawnedClones, t => Assert.InRange(t.position.z - Z("Character"), -50, 400));
                }
            });
            Assert.True(shifted);
            // For targets from 1 up to but not including 2, more than five picks must be recorded
            // and none may be harder than 1; at least one pick with a target of 1 or more must
            // have difficulty exactly 1.
            var middle = picks.Where(p => p.target >= 1 && p.target < 2).ToList();
            Assert.True(middle.Count > 5);
            Assert.DoesNotContain(middle, p => p.difficulty > 1);
            Assert.Contains(picks, p => p.target >= 1 && p.difficulty == 1);
        }

        /// <summary>
        /// Over 6 s of flight, each new obstacle appears 400 ± 1 units ahead, with x in −16..15 and
        /// y in 10..100. Gaps between spawns lie in 0.98..2.04 s, and at least one is over 1.1, so
        /// the spacing must vary.
        /// </summary>
        [Fact]
        public void AirObstaclesComeEveryOneToTwoSeconds()
        {
            Boot();
            Fly(0);
            var pool = PoolBoss.PoolItemInfoByName("AirObstacle");
            var times = new List<float>();
            int seen = pool.SpawnedClones.Count;
            Step(60 * 6, () =>
            {
                if (pool.SpawnedClones.Count > seen)
                {
                    // seen rises by one per frame, so if two clones are added in one frame, the
                    // second is recorded a frame later with that frame's time.
                    seen++;
                    times.Add(Time.time);
                    var t = pool.SpawnedClones[^1];
                    Near(400, t.position.z - Z("Character"), 1);
                    Assert.InRange(t.position.x, -16, 15);
                    Assert.InRange(t.position.y, 10, 100);
                }
            });
            var gaps = times.Zip(times.Skip(1), (a, b) => b - a).ToList();
            Assert.True(gaps.Count >= 3);
            Assert.All(gaps, g => Assert.InRange(g, 0.98, 2.04));
            Assert.Contains(gaps, g => g > 1.1);
        }

        /// <summary>
        /// SetSpawns keeps the x and y of the first four points, sets their z to 0 and resets their
        /// normals to up, while point 4 must keep its hand-set value (30, 50, 1), z included.
        /// FlipSpawnsX then negates x for point 0 and its normal, and FlipSpawnsY negates y for
        /// both.
        /// </summary>
        [Fact]
        public void J13_ChunkAuthoring()
        {
            Boot();
            var chunk = Get<LevelChunk>("ChunkEasy(Clone)");
            Assert.True(chunk.gameObject.activeSelf);
            var before = chunk.itemSpawnPoints.Select(p => p.point).ToArray();
            chunk.itemSpawnPoints[4].point = new Vector3(30, 50, 1);
            Run("send ChunkEasy(Clone) SetSpawns");
            for (int i = 0; i < 4; i++)
            {
                Assert.True(Vector3.Distance(new Vector3(before[i].x, before[i].y, 0), chunk.itemSpawnPoints[i].point) < 1e-3f);
                Assert.Equal(Vector3.up, chunk.itemSpawnPoints[i].groundNormal);
            }
            Assert.Equal(new Vector3(30, 50, 1), chunk.itemSpawnPoints[4].point);
            chunk.itemSpawnPoints[0].groundNormal = new Vector3(0.5f, 0.5f, 0);
            Run("send ChunkEasy(Clone) FlipSpawnsX");
            Assert.True(Vector3.Distance(new Vector3(-before[0].x, before[0].y, 0), chunk.itemSpawnPoints[0].point) < 1e-3f);
            Assert.Equal(new Vector3(-0.5f, 0.5f, 0), chunk.itemSpawnPoints[0].groundNormal);
            Run("send ChunkEasy(Clone) FlipSpawnsY");
            Assert.True(Vector3.Distance(new Vector3(-before[0].x, -before[0].y, 0), chunk.itemSpawnPoints[0].point) < 1e-3f);
            Assert.Equal(new Vector3(-0.5f, -0.5f, 0), chunk.itemSpawnPoints[0].groundNormal);
        }

        /// <summary>
        /// Five seeded trampolines complete mission_1 at boot, which shows the unlock panel and
        /// puts on mask 1. Page 2 shows 5 of 20, so its fill is 5 / 20 = 0.25, and it shows no
        /// equip button.
        /// </summary>
        [Fact]
        public void J14_MaskShopAndMissions()
        {
            Seed("trampoline", 5);
            Boot();
            Assert.True(Active("UnlockPanel"));
            Assert.Equal("completed", ES2.Load<string>("mission_1"));
            Assert.True(Worn(1));
            Run("send GlobalControl showShop", "send ScrollSnapRect SetPage 2");
            Assert.True(Active("ShopPanel"));
            Assert.False(Active("MenuPanel"));
            Assert.False(Active("EquipButton"));
            Assert.Equal("5/20", Text("ProgressCounter"));
            Assert.Equal("Bounce on 20 trampolines", Text("MissionDesc"));
            Assert.Equal(0.25f, Get<Image>("ProgressFill").fillAmount);
            Run("send ScrollSnapRect SetPage 17");
            Assert.Equal("Bomb force x2", Text("SkillDesc"));
            // Equipping page 0 saves mask 0 and leaves every mask object in every group inactive;
            // equipping page 1 and calling showShop again returns to the menu with mask 1 worn.
            Run("send ScrollSnapRect SetPage 0", "send GlobalControl equipMask");
            Assert.True(Active("EquipButton"));
            Assert.Equal(0, ES2.Load<int>("equippedMask"));
            Assert.DoesNotContain(Gc.masks.SelectMany(h => h.Cast<Transform>()), m => m.gameObject.activeSelf);
            Run("send ScrollSnapRect SetPage 1", "send GlobalControl equipMask", "send GlobalControl showShop");
            Assert.True(Worn(1));
            Assert.Equal(1, ES2.Load<int>("equippedMask"));
            Assert.True(Active("MenuPanel"));
            // Paging back and forth must not write maskCountTracking?tag=5.
            Run("send GlobalControl showShop", "send ScrollSnapRect SetPage 0", "send ScrollSnapRect SetPage 1", "send ScrollSnapRect SetPage 0");
            Assert.False(ES2.Exists("maskCountTracking?tag=5"));
        }

        /// <summary>
        /// Each page shows progress against its own threshold: trampoline 3 of 5 and 3 of 50, tnt 4
        /// of 5 and 4 of 50, jetpack 1 of 3 and 1 of 30, days since origin 2 of 3 and 2 of 7 (2.5
        /// days ago counts as 2), and money earned 7 of 1000 and 7 of 100000.
        /// </summary>
        [Fact]
        public void MissionRangesUnlockOnceWithMilestones()
        {
            Seed("trampoline", 3);
            Seed("tnt", 4);
            Seed("jetpack", 1);
            Seed("moneyEarned", 7);
            Seed("day?tag=origin", DateTime.Now.AddDays(-2.5));
            Boot();
            // Select is lazy, so the page commands run only when ToArray enumerates shown, in page
            // order.
            var shown = new[] { 1, 3, 4, 6, 7, 9, 12, 14, 15, 17 }.Select(p =>
            {
                Run("send ScrollSnapRect SetPage " + p);
                return Text("ProgressCounter");
            });
            Assert.Equal(new[] { "3/5", "3/50", "4/5", "4/50", "1/3", "1/30", "2/3", "2/7", "7/1000", "7/100000" }, shown.ToArray());
            // Missions already met on the first boot are stored and mask 11 is put on, but no
            // unlock_ event is sent for them.
            Assert.True(ES2.Exists("mission_10") && ES2.Exists("mission_11") && !ES2.Exists("mission_12"));
            Assert.Equal(11, ES2.Load<int>("equippedMask"));
            Assert.DoesNotContain(AppsFlyer.Events, e => e.Name.StartsWith("unlock_"));

            ES2.Save(20, "trampoline");
            ES2.Save(5, "tnt");
            // Raising trampoline to 20 and tnt to 5, then reloading, completes mission_2, puts on
            // mask 4 and sends unlock_fifth_role_uv exactly once.
            Run("load 1", "wait 0.1");
            Assert.Equal(4, ES2.Load<int>("equippedMask"));
            Assert.True(ES2.Exists("mission_2") && !ES2.Exists("mission_3") && !ES2.Exists("mission_5"));
            Assert.Single(AppsFlyer.Events, e => e.Name == "unlock_fifth_role_uv");

            // With mask 0 chosen by hand and nothing new completed, a reload shows no unlock panel
            // and keeps mask 0.
            Run("send ScrollSnapRect SetPage 0", "send GlobalControl equipMask", "load 1", "wait 0.1");
            Assert.False(Active("UnlockPanel"));
            Assert.Equal(0, ES2.Load<int>("equippedMask"));

            ES2.Save(50, "trampoline");
            ES2.Save(50, "tnt");
            ES2.Save(30, "jetpack");
            ES2.Save(100000, "moneyEarned");
            ES2.Save(DateTime.Now.AddDays(-7.5), "day?tag=origin");
            // Meeting every threshold adds unlock_all_roles_uv after the earlier event, with
            // neither event repeated, and puts on mask 17.
            Run("load 1", "wait 0.1");
            Assert.Equal(new[] { "unlock_fifth_role_uv", "unlock_all_roles_uv" }, AppsFlyer.Events.Select(e => e.Name).Where(n => n.StartsWith("unlock_")));
            Assert.Equal(17, ES2.Load<int>("equippedMask"));
        }

        /// <summary>
        /// After a run ends, giveGameoverMoney leads back to a menu that offers the skin trial
        /// panel. Taking trial 16 stores original skin 0 with three trial launches left, puts on
        /// mask 16 and shows the game panel with stamina at 10.
        /// </summary>
        [Fact]
        public void J15_SkinTrials()
        {
            Boot();
            Fly(25);
            Assert.True(Active("GameoverPanel"));
            Run("send GlobalControl giveGameoverMoney 1", "wait 2");
            Assert.True(Active("MenuSkinTrialPanel"));
            Assert.False(Active("MenuPanel"));
            Run("send GlobalControl toggleMenuTrial 16", "wait 0.1");
            Assert.Equal(0, ES2.Load<int>("trial?tag=originalSkin"));
            Assert.Equal(3, ES2.Load<int>("trial?tag=trialLeft"));
            Assert.True(Worn(16));
            Assert.False(Active("MenuSkinTrialPanel"));
            Assert.True(Active("GamePanel"));
            Near(10, Gc.stamina, 0.01);
        }

        [Fact]
        public void StaminaIsWorkedOutWhenARunStarts()
        {
            Boot();
            // The stamina booster ad is taken in the menu before StartGame, and stamina read right
            // after the start must still be 10.
            Run("wait 3", "send GlobalControl showRewardedAd staminaBooster", "wait 1.5", "send GlobalControl StartGame");
            Near(10, Gc.stamina, 0.01);
        }

        /// <summary>
        /// An ad trial on page 17 saves 17 as equipped with three launches left and closes the
        /// shop, and the next launch wears 17. Starting trial 16 then keeps 3 as the original
        /// instead of the trial mask 17. Over three more launches, the equipped mask reads 16, 16,
        /// then 3 as the trial runs out and its save is removed.
        /// </summary>
        [Fact]
        public void TrialLastsThreeLaunchesThenOriginalReturns()
        {
            Seed("equippedMask", 3);
            Boot();
            Run("wait 3", "send GlobalControl showShop", "send ScrollSnapRect SetPage 17", "send GlobalControl showRewardedAd trial", "wait 0.5");
            Assert.Equal(17, ES2.Load<int>("equippedMask"));
            Assert.Equal(3, ES2.Load<int>("trial?tag=trialLeft"));
            Assert.False(Active("ShopPanel"));
            Boot();
            Assert.True(Worn(17));
            Run("send GlobalControl toggleMenuTrial 16");
            Assert.Equal(3, ES2.Load<int>("trial?tag=originalSkin"));
            var worn = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                Boot();
                worn.Add(ES2.Load<int>("equippedMask"));
            }
            Assert.Equal(new[] { 16, 16, 3 }, worn);
            Assert.False(ES2.Exists("trial"));
            Assert.True(Worn(3));

            // Equipping mask 2 by hand during a new trial makes 2 the mask left on after three
            // launches.
            Run("send GlobalControl toggleMenuTrial 15", "send ScrollSnapRect SetPage 2", "send GlobalControl equipMask");
            for (int i = 0; i < 3; i++)
            {
                Boot();
            }
            Assert.Equal(2, ES2.Load<int>("equippedMask"));
        }

        /// <summary>
        /// Of game overs 1 to 5, only the first and fifth must offer the menu trial; the panel is
        /// hidden before each one so that an earlier offer cannot count. With money earned at
        /// 100000, five more game overs bring no offer.
        /// </summary>
        [Fact]
        public void MenuTrialOfferAfterFirstAndEveryFifthGame()
        {
            Seed("moneyEarned", 10);
            Boot();
            Run("wait 3");
            var offered = new List<bool>();
            for (int game = 1; game <= 5; game++)
            {
                Gc.menuSkinTrialPanel.SetActive(false);
                Run("send GlobalControl gameOver", "send GlobalControl upgradeStat 0");
                offered.Add(Active("MenuSkinTrialPanel"));
            }
            Assert.Equal(new[] { true, false, false, false, true }, offered);
            Gc.menuSkinTrialPanel.SetActive(false);
            ES2.Save(100000, "moneyEarned");
            Run("send GlobalControl gameOver", "send GlobalControl gameOver", "send GlobalControl gameOver", "send GlobalControl gameOver", "send GlobalControl gameOver", "send GlobalControl upgradeStat 0");
            Assert.False(Active("MenuSkinTrialPanel"));
        }

        /// <summary>
        /// The coin booster ad saves about 118 left (117..119 allowing for the 1.5 s waited) and
        /// shows a 01:5x countdown, with the button disabled and the ad icon hidden while it runs.
        /// The stamina booster survives a relaunch and shows at full size with a 01:5x label, and
        /// stamina still reads 10.
        /// </summary>
        [Fact]
        public void J16_Boosters()
        {
            Boot();
            Run("wait 3", "send GlobalControl showRewardedAd coinBooster", "wait 1.5");
            Assert.InRange(ES2.Load<int>("coinBooster"), 117, 119);
            Assert.Matches(@"^x2 Money 01:(59|58|57) mins$", Text("CoinBooster/Label"));
            Assert.False(Get<Button>("CoinBooster").interactable);
            Assert.False(Active("CoinBooster/AdIcon"));

            Run("send GlobalControl showRewardedAd staminaBooster", "wait 1.5");
            Assert.True(ES2.Exists("staminaBooster"));
            Boot();
            Assert.True(Active("StaminaBooster"));
            Assert.Equal(Vector3.one, Obj("StaminaBooster").transform.localScale);
            Assert.StartsWith("x2 Stamina 01:5", Text("StaminaBooster/Label"));
            Near(10, Gc.stamina, 0.01);
        }

        /// <summary>
        /// Activated directly, the booster reads 01:59 after 1 s and 00:00 with 0 saved after 120
        /// s. One second later the saved key is gone, and a second after that the label returns to
        /// the idle 2:00 form, with no leading zero, and the button and ad icon come back.
        /// </summary>
        [Fact]
        public void BoosterCountsDown120SecondsThenReopens()
        {
            Boot();
            Run("wait 0.4", "send GlobalControl activateCoinBooster", "wait 1");
            Assert.Equal("x2 Money 01:59 mins", Text("CoinBooster/Label"));
            Run("wait 119");
            Assert.Equal(0, ES2.Load<int>("coinBooster"));
            Assert.Equal("x2 Money 00:00 mins", Text("CoinBooster/Label"));
            Run("wait 1");
            Assert.False(ES2.Exists("coinBooster"));
            Run("wait 1");
            Assert.Equal("x2 Money 2:00 mins", Text("CoinBooster/Label"));
            Assert.True(Get<Button>("CoinBooster").interactable);
            Assert.True(Active("CoinBooster/AdIcon"));
        }

        /// <summary>
        /// Boosters seeded with 1 left show 00:00 in Chinese, then the idle 2:00 text two seconds
        /// later.
        /// </summary>
        [Fact]
        public void BoosterLabelsInChinese()
        {
            Seed("coinBooster", 1);
            Seed("staminaBooster", 1);
            Boot(lang: "ChineseSimplified");
            Assert.Equal("x2金钱 00:00 分钟", Text("CoinBooster/Label"));
            Assert.Equal("x2耐力 00:00 分钟", Text("StaminaBooster/Label"));
            Run("wait 2");
            Assert.Equal("x2金钱 2:00 分钟", Text("CoinBooster/Label"));
            Assert.Equal("x2耐力 2:00 分钟", Text("StaminaBooster/Label"));
        }

        /// <summary>
        /// upgradeStat 0 is sent up to 20 times until the stamina offer shows; it must reach full
        /// size within 3 s and be gone 14 s after that. If the booster is bought during the offer,
        /// it is still shown at full size after the same 14 s.
        /// </summary>
        [Fact]
        public void StaminaOfferPopsInAndOutUnlessBought()
        {
            Boot();
            Run("wait 3");
            var offer = Obj("StaminaBooster");
            for (int i = 0; i < 20 && !offer.activeSelf; i++)
            {
                Run("send GlobalControl upgradeStat 0");
            }
            Run("wait 3");
            Assert.Equal(Vector3.one, offer.transform.localScale);
            Run("wait 14");
            Assert.False(offer.activeSelf);

            for (int i = 0; i < 20 && !offer.activeSelf; i++)
            {
                Run("send GlobalControl upgradeStat 0");
            }
            Run("wait 3", "send GlobalControl activateStaminaBooster", "wait 14");
            Assert.True(offer.activeSelf);
            Assert.Equal(Vector3.one, offer.transform.localScale);
        }

        /// <summary>
        /// Both tracking toggles start on. Turning ad tracking off and toggling the play switch
        /// disables Play, and toggling it again enables Play. setGDPR hides the panel and saves ad
        /// tracking off and analytics on. An analytics toggle made later in the settings view is
        /// not kept without setGDPR, so the next launch still shows ad off and analytics on.
        /// </summary>
        [Fact]
        public void J21_GdprConsent()
        {
            Boot();
            Assert.True(Active("AdToggle/On") && Active("AnalyticToggle/On"));
            Assert.False(Active("AdToggle/Off") || Active("AnalyticToggle/Off"));
            Run("send GdprPanel toggleAdTracking", "send GdprPanel togglePlayBtn");
            Assert.True(Active("AdToggle/Off"));
            Assert.False(Active("AdToggle/On"));
            Assert.False(Get<Button>("PlayButton").interactable);
            Assert.True(Active("MainToggle/Off"));
            Run("send GdprPanel togglePlayBtn", "send GdprPanel showPrivacyPolicy");
            Assert.True(Get<Button>("PlayButton").interactable);
            Assert.True(Active("MainToggle/On"));
            // The privacy policy link is checked through the text the session writes to Output.
            Assert.Contains("Open URL: https://www.studio.example/privacy", Output.ToString());
            Run("send GdprPanel setGDPR");
            Assert.False(Active("GdprPanel"));
            Assert.False(ES2.Load<bool>("gdpr?tag=adTracking"));
            Assert.True(ES2.Load<bool>("gdpr?tag=analyticTracking"));
            Run("send GdprPanel showGdprSettings", "send GdprPanel toggleAnalyticTracking");
            Assert.True(Active("GdprSettings"));
            Boot();
            Assert.True(Active("AdToggle/Off") && Active("AnalyticToggle/On"));
        }

        /// <summary>
        /// Slider and toggle edits take effect once the panel updates (fov 100, screen effects
        /// off), and Cancel restores fov 92 and screen effects on, after which quality level reads
        /// 2. Saved settings, the haptic and sound toggles and a quit request then survive a
        /// relaunch: fov 80, fov effects off, haptic and sound off with volume 0 until sound is
        /// toggled back to 1.
        /// </summary>
        [Fact]
        public void J22_Settings()
        {
            Boot();
            Run("send SettingsPanel FadeIn", "wait 0.2");
            Assert.Equal("Quality: <i>Medium</i>", Text("QualityText"));
            Assert.Equal(92, Get<Slider>("FovSlider").value);
            Assert.True(Get<Toggle>("FovToggle").isOn && Get<Toggle>("ScreenToggle").isOn);
            Get<Slider>("FovSlider").value = 100;
            Get<Toggle>("ScreenToggle").isOn = false;
            Run("send SettingsPanel QualityUp", "wait 0.1");
            Assert.Equal(100, Gc.fov);
            Assert.False(Gc.screenEffects);
            Assert.Equal("FOV: <i>100</i>", Text("FovText"));
            Assert.Equal("Quality: <i>High</i>", Text("QualityText"));
            Run("send SettingsPanel Cancel", "wait 0.1");
            Assert.Equal(92, Gc.fov);
            Assert.True(Gc.screenEffects);
            Assert.Equal(2, QualitySettings.GetQualityLevel());

            Run("send SettingsPanel FadeIn", "wait 0.2", "send SettingsPanel QualityDown");
            Assert.Equal("Quality: <i>Low</i>", Text("QualityText"));
            Get<Slider>("FovSlider").value = 80;
            Get<Toggle>("FovToggle").isOn = false;
            Run("wait 0.1", "send GlobalControl SaveSettings", "send GlobalControl toggleHaptic", "send GlobalControl toggleSfx", "send GlobalControl QuitGame");
            Assert.True(Active("HapticButton/Off") && Active("SfxButton/Off"));
            Assert.False(Active("HapticButton/On") || Active("SfxButton/On"));
            Assert.False(iOSHapticController.instance.toggle);
            Assert.Equal(0, AudioListener.volume);
            Assert.True(Application.QuitRequested);

            Boot();
            Assert.Equal(80, Gc.fov);
            Assert.False(Gc.fovEffects);
            Assert.True(Gc.screenEffects);
            Assert.True(Active("HapticButton/Off") && Active("SfxButton/Off"));
            Assert.False(iOSHapticController.instance.toggle);
            Assert.Equal(0, AudioListener.volume);
            Run("send GlobalControl toggleSfx");
            Assert.Equal(1, AudioListener.volume);
            Assert.True(Active("SfxButton/On"));
        }

        /// <summary>
        /// Output is one writer shared by every launch in the test, so the split counts all review
        /// requests so far: 0 through the fifth launch and 1 from the sixth on means exactly one
        /// request, made on the sixth launch.
        /// </summary>
        [Fact]
        public void J23_LaunchBookkeeping()
        {
            var reviews = new List<int>();
            for (int n = 1; n <= 7; n++)
            {
                Boot();
                reviews.Add(Output.ToString().Split("Store review requested").Length - 1);
                // The day counter is absent on the first launch and present from the second on.
                Assert.Equal(n > 1, ES2.Exists("day?tag=count"));
            }
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 1, 1 }, reviews);
            Assert.Equal(1, ES2.Load<int>("sessionCount"));
            // An origin 3.5 days back gives a day count of 3 on the next launch.
            ES2.Save(DateTime.Now.AddDays(-3.5), "day?tag=origin");
            Boot();
            Assert.Equal(3, ES2.Load<int>("day?tag=count"));

            // Space toggles autoplay only in a dev launch.
            Run("key Space", "wait 0.1");
            Assert.False(ES2.Exists("autoplay"));
            Boot(dev: true);
            Run("key Space", "wait 0.1");
            Assert.True(ES2.Exists("autoplay"));
            // A dev launch with autoplay on starts playing by itself. After 30 s, the earlier
            // GlobalControl compares equal to null, as a destroyed UnityEngine.Object does, so the
            // scene has been loaded again; no game-over panel shows and gamePlayCount stays 0.
            Boot(dev: true);
            var first = Gc;
            Run("wait 1");
            Assert.True(Active("GamePanel"));
            Assert.False(Active("FakeCharacter"));
            Run("wait 30");
            Assert.True(first == null);
            Assert.False(Active("GameoverPanel"));
            Assert.Equal(0, ES2.Load<int>("gamePlayCount"));
            Assert.True(Active("GamePanel"));
            Run("key Space", "wait 0.1");
            Assert.False(ES2.Exists("autoplay"));
        }

        /// <summary>
        /// The high-score group starts hidden at alpha 0 and non-interactive, with ten rows, the
        /// last named Item(Clone)9. FadeIn is partway after 0.05 s but stays non-interactive until
        /// it finishes by 0.15 s; the settings fade selects the FOV slider, and FadeOut returns the
        /// group to hidden.
        /// </summary>
        [Fact]
        public void J24_MenuGroups()
        {
            Boot();
            var scores = Get<CanvasGroup>("HighScorePanel");
            Assert.Equal(0, scores.alpha);
            Assert.False(scores.interactable || scores.blocksRaycasts);
            var rows = Obj("Rows").transform;
            Assert.Equal(10, rows.childCount);
            Assert.Equal("Item(Clone)9", rows.GetChild(9).name);
            Assert.All(rows.Cast<Transform>(), r => Assert.NotNull(r.Find("Score").GetComponent<Text>()));
            Run("send HighScorePanel FadeIn", "wait 0.05");
            Assert.InRange(scores.alpha, 0.2f, 0.8f);
            Assert.False(scores.interactable);
            Run("wait 0.1");
            Assert.Equal(1, scores.alpha);
            Assert.True(scores.interactable && scores.blocksRaycasts);
            Run("send SettingsPanel FadeIn", "wait 0.2");
            Assert.Same(Obj("FovSlider"), EventSystem.current.currentSelectedGameObject);
            Run("send HighScorePanel FadeOut", "wait 0.2");
            Assert.Equal(0, scores.alpha);
            Assert.False(scores.interactable || scores.blocksRaycasts);
        }

        [Fact]
        public void J25_SmallEffects()
        {
            // Launch is used instead of Boot, so no lang command runs before the 2 s wait.
            Launch();
            Run("wait 2");
            Assert.Equal("Tap to play", Text("PlayText"));
            var beam = Obj("TitleLightBeam").transform;
            float Yaw() => Mathf.Atan2((beam.rotation * Vector3.forward).x, (beam.rotation * Vector3.forward).z) * Mathf.Rad2Deg;
            // The beam's yaw is expected to follow 90 × (1 − cos(t/2)) degrees: about 41.4 at t =
            // 2 s, and after the 480 frames below the test expects cos 5, about 64.5.
            Near(90 * (1 - Math.Cos(1)), Yaw(), 1.5);

            var glow = Obj("GlowChild").transform;
            int slides = 0;
            bool left = false;
            // Counts full sweeps of the glow from x ≤ −199.9 to x ≥ 199.9; 3 to 6 must happen in
            // 480 frames.
            Step(60 * 8, () =>
            {
                left |= glow.localPosition.x <= -199.9f;
                if (left && glow.localPosition.x >= 199.9f)
                {
                    slides++;
                    left = false;
                }
            });
            Assert.InRange(slides, 3, 6);
            Near(90 * (1 - Math.Cos(5)), Yaw(), 2);

            Obj("CoinBurst").SetActive(true);
            Obj("SavedToast").SetActive(true);
            // Upgrading starts the first upgrade effect at once, and the second is not emitting
            // 0.35 s later. The saved toast is still active 1.35 s in and gone by 2.05 s. The five
            // coins under the money label end at the origin with near-zero scale, and re-enabling
            // CoinBurst resets their scale to one.
            Run("send GlobalControl upgradeStat 1");
            Assert.True(Gc.upgradeFxs[0].emission.enabled);
            Run("wait 0.35");
            Assert.False(Gc.upgradeFxs[1].emission.enabled);
            Run("wait 1");
            Assert.True(Active("SavedToast"));
            var coins = Gc.moneyLabel.transform.Cast<Transform>().Where(t => t.name.StartsWith("Coin")).ToList();
            Assert.Equal(5, coins.Count);
            Assert.All(coins, c => Assert.True(c.localPosition.magnitude < 0.01f && c.localScale.magnitude < 0.01f));
            Run("wait 0.7");
            Assert.False(Active("SavedToast"));
            Obj("CoinBurst").SetActive(false);
            Obj("CoinBurst").SetActive(true);
            Assert.All(coins, c => Assert.Equal(Vector3.one, c.localScale));

            Launch();
            Run("lang ChineseTraditional", "wait 0.1");
            Assert.Equal("点击开始", Text("PlayText"));
            Fly(0);
            // A contact with the catapult given by these collide arguments must not splat the
            // character.
            Run("collide Character Catapult 0 0 -200 0 0 -1");
            Assert.False(Gc.character.splatted);
        }
    }
}
