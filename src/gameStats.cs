/*
 * Holds the player's progress and three upgradeable stats (power, reward, stamina) in a
 * ScriptableObject asset, read from and written to ES2. initialize must run first: it reads each
 * saved level, or falls back to level 1, and rebuilds xp, costs and stat values from the base
 * fields and multipliers. levelUp and upgradeStat only increment and save a level. Derived values
 * stay stale until initialize runs again.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "gameStats", menuName = "Variables/gameConfig", order = 1)]
public class gameStats : ScriptableObject
{
    [Space(5)]
    [Header("Progress")]
    [Space(5)]
    public int level;
    public double gem;
    public double money;
    public float highScore;
    public double xp;
    public double baseXp;
    /// <summary>
    /// This is the per-level growth factor for xp; the Range attribute limits only the Inspector
    /// slider.
    /// </summary>
    [Range(1.01f, 1.15f)]
    public float xpIncMultiplier;

    [Space(5)]
    [Header("Power")]
    [Space(5)]
    public int powerLevel;
    public double basePowerCost;
    public double basePower;
    public double increasePowerBy;
    /// <summary>
    /// This value is derived in initialize from basePowerCost and powerLevel; upgradeStat does not
    /// update it.
    /// </summary>
    public double powerCost;
    public double power;
    [Range(1.01f, 1.15f)]
    public float powerCostMultiplier;

    [Space(5)]
    [Header("Reward")]
    [Space(5)]
    public int rewardLevel;
    public double baseRewardCost;
    public double baseReward;
    public double increaseRewardBy;
    public double rewardCost;
    public double reward;
    [Range(1.01f, 1.15f)]
    public float rewardCostMultiplier;

    [Space(5)]
    [Header("Bonus")]
    [Space(5)]
    public int staminaLevel;
    public double baseStaminaCost;
    public double baseStamina;
    public double increaseStaminaBy;
    public double staminaCost;
    public double stamina;
    [Range(1.01f, 1.15f)]
    public float staminaCostMultiplier;

    // Methods
    public void initialize()
    {
        
        // Progress
        if (ES2.Exists("level"))
        {
            // Loaded levels are never below 2 here, since only levelUp saves the level and it only
            // increments.
            level = ES2.Load<int>("level");
            // For example, level 2 with multiplier 1.1 gives baseXp * 1.331.
            xp = baseXp * (System.Math.Pow(xpIncMultiplier, level+1));
        }
        else
        {
            level = 1;
            xp = baseXp;
        }
        gem = ES2.Exists("gem") ? ES2.Load<double>("gem") : 0;
        // A missing save starts the player with 1000 money, while gem and highScore start at 0.
        money = ES2.Exists("money") ? ES2.Load<double>("money") : 1000;
        highScore = ES2.Exists("highScore") ? ES2.Load<float>("highScore") : 0;

        // Existence is checked on the bare "power" key, while the level is read from
        // "power?tag=level", the key that upgradeStat writes.
        if (ES2.Exists("power"))
        {
            // A saved level of 1 or less skips the loop and leaves power at basePower.
            powerLevel = ES2.Load<int>("power?tag=level");
            // Cost grows geometrically: basePowerCost 100, multiplier 1.1 and level 3 give 100 *
            // 1.21 = 121.
            powerCost = basePowerCost * (System.Math.Pow(powerCostMultiplier, powerLevel - 1));
            power = basePower;
            for (int i = 1; i < powerLevel; i++)
            {
                // Each level above 1 compounds a percentage gain, e.g. basePower 10,
                // increasePowerBy 5, level 3 gives 10 * 1.05 * 1.05 = 11.025.
                power += (power / 100 * increasePowerBy);
            }
        }
        else
        {
            // A fresh start uses level 1 with the base values, as a loaded level 1 does.
            powerLevel = 1;
            powerCost = basePowerCost;
            power = basePower;
        }

        if (ES2.Exists("reward"))
        {
            rewardLevel = ES2.Load<int>("reward?tag=level");
            rewardCost = baseRewardCost * (System.Math.Pow(rewardCostMultiplier, rewardLevel - 1));
            reward = baseReward;
            for (int i = 1; i < rewardLevel; i++)
            {
                // This compounds like power: each level above 1 adds increaseRewardBy percent of
                // the current reward.
                reward += (reward / 100 * increaseRewardBy);
            }
        }
        else
        {
            rewardLevel = 1;
            rewardCost = baseRewardCost;
            reward = baseReward;
        }

        if (ES2.Exists("stamina"))
        {
            staminaLevel = ES2.Load<int>("stamina?tag=level");
            // This uses the same cost and compounding formulas as power and reward, with the
            // stamina fields.
            staminaCost = baseStaminaCost * (System.Math.Pow(staminaCostMultiplier, staminaLevel - 1));
            stamina = baseStamina;
            for (int i = 1; i < staminaLevel; i++)
            {
                stamina += (stamina / 100 * increaseStaminaBy);
            }
        }
        else
        {
            staminaLevel = 1;
            staminaCost = baseStaminaCost;
            stamina = baseStamina;
        }

    }
    
    public void levelUp()
    {   
        // Only the level is saved. xp is rebuilt from it on the next initialize.
        level++;
        ES2.Save(level, "level"); 
    }

    public void upgradeStat(int statIndex)
    {
        // Indices 1, 2 and 3 select power, reward and stamina, and any other value does nothing.
        switch (statIndex)
        {
            case 1:
                powerLevel++;
                ES2.Save(powerLevel, "power?tag=level");
                break;
            case 2:
                rewardLevel++;
                ES2.Save(rewardLevel, "reward?tag=level");
                break;
            case 3:
                staminaLevel++;
                ES2.Save(staminaLevel, "stamina?tag=level");
                break;
        }
    }
}
