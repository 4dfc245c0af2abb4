using System;

namespace Pi
{
    /// <summary>
    /// Penner's easing curves: t is the elapsed time, b the start value, c the change and d the
    /// duration.
    /// </summary>
    public static class EasingFunction
    {
        private const float BackOvershoot = 1.70158f;

        public static float Linear(float t, float b, float c, float d)
        {
            return c * t / d + b;
        }

        public static float QuadEaseIn(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t + b;
        }

        public static float CubicEaseIn(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t * t + b;
        }

        public static float QuintEaseOut(float t, float b, float c, float d)
        {
            t = t / d - 1;
            return c * (t * t * t * t * t + 1) + b;
        }

        public static float ExpoEaseOut(float t, float b, float c, float d)
        {
            return t == d ? b + c : c * (1 - (float)Math.Pow(2, -10 * t / d)) + b;
        }

        public static float CircEaseIn(float t, float b, float c, float d)
        {
            t /= d;
            return -c * ((float)Math.Sqrt(1 - t * t) - 1) + b;
        }

        public static float CircEaseOut(float t, float b, float c, float d)
        {
            t = t / d - 1;
            return c * (float)Math.Sqrt(1 - t * t) + b;
        }

        public static float ElasticEaseIn(float t, float b, float c, float d)
        {
            if ((t /= d) == 1) return b + c;
            float p = d * 0.3f, s = p / 4;
            t -= 1;
            return -(c * (float)Math.Pow(2, 10 * t) * (float)Math.Sin((t * d - s) * 2 * Math.PI / p)) + b;
        }

        public static float ElasticEaseOut(float t, float b, float c, float d)
        {
            if ((t /= d) == 1) return b + c;
            float p = d * 0.3f, s = p / 4;
            return c * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * d - s) * 2 * Math.PI / p) + c + b;
        }

        public static float ElasticEaseInOut(float t, float b, float c, float d)
        {
            if ((t /= d / 2) == 2) return b + c;
            float p = d * 0.3f * 1.5f, s = p / 4;
            t -= 1;
            float wave = (float)Math.Sin((t * d - s) * 2 * Math.PI / p);
            if (t < 0) return -0.5f * c * (float)Math.Pow(2, 10 * t) * wave + b;
            return 0.5f * c * (float)Math.Pow(2, -10 * t) * wave + c + b;
        }

        public static float BounceEaseOut(float t, float b, float c, float d)
        {
            if ((t /= d) < 1 / 2.75f) return c * (7.5625f * t * t) + b;
            if (t < 2 / 2.75f) return c * (7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f) + b;
            if (t < 2.5f / 2.75f) return c * (7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f) + b;
            return c * (7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f) + b;
        }

        public static float BackEaseOutIn(float t, float b, float c, float d)
        {
            if (t < d / 2)
            {
                t = t * 2 / d - 1;
                return c / 2 * (t * t * ((BackOvershoot + 1) * t + BackOvershoot) + 1) + b;
            }
            t = (t * 2 - d) / d;
            return c / 2 * t * t * ((BackOvershoot + 1) * t - BackOvershoot) + b + c / 2;
        }
    }
}
