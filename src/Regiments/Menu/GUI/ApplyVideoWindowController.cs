/*
 * Declares a MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI
{
    public class ApplyVideoWindowController : MonoBehaviour
    {
       
    }
}
