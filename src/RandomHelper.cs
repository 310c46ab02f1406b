using System.Collections.Generic;

public class RandomHelper
{
    private static RandomHelper init = null;
    private RandomHelper() { }

    public static RandomHelper Init
    {
        get
        {
            if (init == null)
            {
                init = new RandomHelper();
            }
            return init;
        }
    }

    public bool RdmBoolean()
    {
        // The int Range excludes its maximum, so this gives 0 or 1, each half the time.
        return UnityEngine.Random.Range(0, 2) == 0;
    }

    /// <summary>
    /// Returns count distinct values from min to maxExclusive - 1, in random order.
    /// </summary>
    public int[] NextArray(int min, int maxExclusive, int count)
    {
        List<int> pool = new List<int>();
        for (int i = min; i < maxExclusive; i++)
        {
            pool.Add(i);
        }
        int[] result = new int[count];
        // If count is more than maxExclusive - min, the pool runs out and pool[index] throws.
        for (int i = 0; i < count; i++)
        {
            int index = UnityEngine.Random.Range(0, pool.Count);
            result[i] = pool[index];
            pool.RemoveAt(index);
        }
        return result;
    }
}
