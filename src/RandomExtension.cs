using UnityEngine;

public static class RandomExtension
{
    /// <summary>
    /// Roulette-wheel draw: index i comes up with probability weights[i] / sum of weights, so a
    /// zero weight is never drawn.
    /// </summary>
    public static int FitnessProportionateSelection(float[] weights)
    {
        float total = 0;
        foreach (float weight in weights)
        {
            total += weight;
        }

        float pick = Random.Range(0f, total);
        int last = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            if (weights[i] <= 0)
            {
                continue;
            }

            if (pick < weights[i])
            {
                return i;
            }

            pick -= weights[i];
            last = i;
        }

        // Range's float maximum is inclusive; a pick of exactly the total lands on the last
        // weighted index.
        return last;
    }
}
