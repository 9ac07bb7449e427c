namespace RenriRia
{
    public static class Math
    {
        /// <summary>
        /// Degrees to radians.
        /// </summary>
        public static double DToR(double degree) => degree * System.Math.PI / 180.0;

        /// <summary>
        /// Splits sum into count random parts that add up to sum exactly. Each part starts from the
        /// average scaled by a random factor within ±variance (0.5: 50% to 150%), e.g. for showing
        /// one damage as many hits.
        /// </summary>
        public static int[] SplitSumToRandomAvg(int sum, int count, float variance)
        {
            if (count <= 0) return new int[0];
            var weights = new float[count];
            var total = 0f;
            for (var i = 0; i < count; i++)
            {
                weights[i] = 1f + UnityEngine.Random.Range(-variance, variance);
                if (weights[i] < 0) weights[i] = 0;
                total += weights[i];
            }
            var parts = new int[count];
            var assigned = 0;
            for (var i = 0; i < count; i++)
            {
                parts[i] = total > 0 ? (int)(sum * (weights[i] / total)) : sum / count;
                assigned += parts[i];
            }
            // Rounding leaves a remainder; spread it one by one from a random start.
            var rest = sum - assigned;
            var step = rest >= 0 ? 1 : -1;
            for (var i = UnityEngine.Random.Range(0, count); rest != 0; i = (i + 1) % count)
            {
                parts[i] += step;
                rest -= step;
            }
            return parts;
        }
    }
}
