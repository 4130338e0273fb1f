/*
 * Random helpers: a coin flip between two values, a draw from an inclusive range that skips given
 * numbers, and a list of distinct numbers below a bound where no two are adjacent.
 */
using System.Collections.Generic;
using System.Linq;

public static class CSRandom
{
    public static int Range(int a, int b)
    {
        // The int overload of Unity's Range excludes its max, so this gives -1 or 0 with even
        // odds. The method therefore returns a or b, never a value between them.
        var nextRoll = UnityEngine.Random.Range(-1, 1);
        if (nextRoll < 0)
        {
            return a;
        }
        return b;
    }


    public static float Range(float a, float b)
    {
        // Both bounds are ints, so this also calls the int overload, and this method too returns a
        // or b.
        var nextRoll = UnityEngine.Random.Range(-1,1);
        if (nextRoll < 0f)
        {
            return a;
        }
        return b;
    }

    /// <summary>
    /// Возвращает случайное число из диапазона с исключениями. Диапазон включительно.
    /// </summary>
    public static int RandomNumber(int minN, int maxN, params int[] exNumbers)
    {
        System.Random _random = new System.Random();
        // Starting from an excluded value forces at least one draw. exNumbers must not be empty,
        // since First throws in that case.
        int _num = exNumbers.First();
        while (exNumbers.ToList().Contains(_num))
            _num = _random.Next(minN, maxN + 1);
        return _num;
    }

    public static List<int> GetRandomNumbers(int count, int maxCount)
    {
        var ranResultNumbers = new List<int>();

        System.Random random = new System.Random();

        for (int i = 0; i < count; i++)
        {
            // Numbers drawn so far can leave no free one below maxCount, e.g. 1 and 3 of 5; the
            // draw then starts again from an empty list.
            if (Enumerable.Range(0, maxCount).All(n => ranResultNumbers.Contains(n) || ranResultNumbers.Contains(n + 1) || ranResultNumbers.Contains(n - 1)))
            {
                ranResultNumbers.Clear();
                i = 0;
            }

            int number;
            do
            {
                number = random.Next(0, maxCount);
            }
            while (ranResultNumbers.Contains(number) || ranResultNumbers.FindIndex(x => x == number + 1) != -1 || ranResultNumbers.FindIndex(x => x == number - 1) != -1);

            ranResultNumbers.Add(number);
        }
        return ranResultNumbers;
    }



}
