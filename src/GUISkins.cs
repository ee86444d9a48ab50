/*
 * Exposes one IMGUI skin through a static singleton accessor so any code can reach it.
 */
using UnityEngine;
using meldefen;

namespace meldefen
{
    public class GUISkins : MonoBehaviour
    {
        public GUISkin IMGUISkin;

        static SingletonAccessor<GUISkins> ia = new SingletonAccessor<GUISkins>();
        public static GUISkins active { get { return ia.instance; } }
    }
}
