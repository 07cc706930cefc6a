 /*
  * Random helpers over Unity's Random.Range: ranges, shuffling, a uniform pick and weighted picks,
  * with the dictionary and multi-pick forms built on the single weighted pick.
  */
 using System.Collections.Generic;
using UnityEngine;

public class SMRand
{
    /// <summary>
    /// Unity's int Range excludes max, so randInt(0, 3) gives 0, 1 or 2; the float overload
    /// includes both ends.
    /// </summary>
    public static int randInt(int min, int max)
    {
        return Random.Range(min,max);
    }

    public static float randFloat(float min, float max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// Each slot swaps with a random index in [0, Count - 1]; Next excludes its upper bound. The
    /// list is shuffled in place and also returned.
    /// </summary>
    public static List<T> shuffle<T>(List<T> list)
    {
        var random = new System.Random();
        var x = 0;
        for (var i = 0; i < list.Count; i++)
        {
            x = random.Next(0, list.Count);
            if (x != i)
            {
                T temp = list[i];
                list[i] = list[x];
                list[x] = temp;
            }
        }

        return list;
    }

    public static T randInArr<T>(List<T>list)
    {
        // The index falls in [0, Count), so an empty list throws.
        return list[randInt(0,list.Count)];
    }
    
    
    
    public static T randWeight<T>(List<T >itemArr, List<int> weightArr)
    {
        var weightAll = 0;
        weightArr.ForEach(w => { weightAll += w; });
        // num lies in [0, total) and the walk over running sums picks the first index whose sum
        // exceeds it. Weights 1 and 3 give total 4: num 0 picks item 0, and 1 to 3 pick item 1. A
        // zero total makes num 0, which matches nothing and falls to the warning.
        var num = randInt(0, weightAll);
        var currentWeight = 0;
        for (int i = 0; i < weightArr.Count; i++)
        {
            currentWeight += weightArr[i];
            if (num < currentWeight)
            {
                return itemArr[i];
            }
        }
        
        Debug.LogWarning("权重数组出问题啦！，返回数组第一个值");
        return itemArr[0];
    }
    
    public static List<T> randWeight<T>(List<T>itemArr, List<int>weightArr,int count)
    {
        var arr = new List<T>();
        var index = 0;
        // Repeats are discarded and drawn again until count distinct items are held, so the loop
        // needs at least count items with positive weight.
        while (index < count)
        {
            var item=randWeight(itemArr, weightArr);
            if (!arr.Contains(item))
            {
                arr.Add(item);
                index++;
            }

        }
        return arr;
    }

    public static T randWeight<T>(Dictionary<T, int> itemDic)
    {
        var itemArr = new List<T>();
        var weightArr = new List<int>();
        foreach (var key in itemDic.Keys)
        {
            itemArr.Add(key);
            weightArr.Add(itemDic[key]);
        }

        return randWeight(itemArr, weightArr);
    }
}
