/*
 * Unity component whose Start and Update hooks are both empty, so it holds no state and does no
 * work.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpForceConverter : MonoBehaviour
    {


        void Start()
        {

        }


        void Update()
        {

        }

    }
}
