/*
 * Shortens large scores for display. Values up to 1000 print as whole numbers, and larger ones are
 * divided by 1000 per suffix step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.SceneManagement;

public static class abbrevationUtility
{
    static readonly SortedDictionary<double, string> abbrevations = new SortedDictionary<double, string>
    {
        { 1000, "K" },
        { 1000000, "M" },
        { 1000000000, "B" },
        { 1000000000000, "T" },
        { 1000000000000000, "AA" },
        { 100000000000000000, "BB" }
    };
    static char[] suffixes = new[] { 'K', 'M', 'B', 'T', 'q', 'Q', 's', 'S' };
    public static string convert(double score)
    {
        if (score > 1000)
        {
            return coolFormat(score, 0);
        }
        else
        {
            return score.ToString("F0");
        }
    }

    private static string coolFormat(double n, int iteration)
    {
        // Truncates n/1000 to one decimal: 1500 gives "1.5K", 25300 gives 25.3 printed "25K", and
        // 1234567 gives 1234.5, which recurses to "1.2M".
        double d = ((long)n / 100) / 10.0;
        bool isRound = (d * 10) % 10 == 0;

        return d < 1000
            ? (d > 99.9 || isRound || (!isRound && d > 9.99) ? (int)d * 10 / 10 : d) + "" + suffixes[iteration]
            : coolFormat(d, iteration + 1);
    }
}
