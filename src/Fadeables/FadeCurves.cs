/*
 * Holds a fade-in and a fade-out AnimationCurve on a scene object, reachable from anywhere through
 * the static active property backed by a SingletonAccessor.
 */
using UnityEngine;

namespace meldefen.Fadeables
{
    public class FadeCurves : MonoBehaviour
    {
        public AnimationCurve fadeInCurve;
        public AnimationCurve fadeOutCurve;

        public static FadeCurves active => ia.instance;
        private static SingletonAccessor<FadeCurves> ia = new SingletonAccessor<FadeCurves>(false);
    }
}
