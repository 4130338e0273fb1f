using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Draws a key with a chance proportional to its weight.
/// </summary>
public class ServiceWeightedRandom
{
    private readonly Dictionary<string, int> weights;

    private ServiceWeightedRandom(Dictionary<string, int> weights)
    {
        this.weights = weights;
    }

    public static ServiceWeightedRandom From(Dictionary<string, int> weights)
    {
        return new ServiceWeightedRandom(weights);
    }

    /// <summary>
    /// except is left out of the draw; null when no other key has a weight.
    /// </summary>
    public string TakeOne(string except)
    {
        var pool = weights.Where(w => w.Key != except && w.Value > 0).ToList();
        int roll = UnityEngine.Random.Range(0, pool.Sum(w => w.Value));
        foreach (var w in pool)
        {
            if (roll < w.Value)
            {
                return w.Key;
            }
            roll -= w.Value;
        }
        return null;
    }
}
