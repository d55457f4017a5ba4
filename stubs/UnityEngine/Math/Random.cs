// Stand-in for UnityEngine.Random: seeded, repeatable pseudo-random numbers (fixed default seed so runs repeat).
namespace UnityEngine
{
    public static partial class Random
    {
        static int s_Seed = 1;
        static System.Random s_Rand = new System.Random(1);

        public static int seed
        {
            get { return s_Seed; }
            set { s_Seed = value; s_Rand = new System.Random(value); }
        }

        public static void InitState(int newSeed) { seed = newSeed; }

        /// <summary>
        /// Gives values in [0, 1), so it never returns 1; Unity's value range includes 1.
        /// </summary>
        public static float value { get { return (float)s_Rand.NextDouble(); } }

        /// <summary>
        /// Max is exclusive here, since NextDouble never reaches 1; Unity's float Range includes
        /// max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)(s_Rand.NextDouble() * (max - min)); }

        public static int Range(int min, int max) { return max <= min ? min : s_Rand.Next(min, max); }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do
                {
                    v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (v.sqrMagnitude > 1f);
                return v;
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do
                {
                    v = insideUnitSphere;
                }
                while (v.sqrMagnitude < 1e-6f);
                return v.normalized;
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                Vector2 v;
                do
                {
                    v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                }
                while (v.sqrMagnitude > 1f);
                return v;
            }
        }
    }
}
