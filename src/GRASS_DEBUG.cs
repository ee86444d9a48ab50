/*
 * Debug switchboard for grass shader features. Holding Left Alt and pressing 1 through 8 flips one
 * global shader keyword each, and Alt+0 turns every keyword back off. Each bool mirrors whether
 * its keyword is currently enabled, and enabling the component resets all flags and keywords to
 * off. The keywords are global, so they affect every shader that checks them rather than a single
 * material. Each digit is checked independently, so several toggles can happen in the same frame.
 */
using UnityEngine;

public class GRASS_DEBUG : MonoBehaviour
{
    /// <summary>
    /// These are local mirrors of the keyword states. If something else changes a keyword, the
    /// matching flag goes out of sync, and the next toggle flips from the stale value.
    /// </summary>
    bool trampleOff;
    bool windOff;
    bool heightOff;
    bool drapeOff;
    bool damageOff;
    bool scaleOff;
    bool strandOff;
    bool allOff;

    const string Keyword_Trample = "DEBUG_TRAMPLE_OFF";
    const string Keyword_Wind = "DEBUG_WIND_OFF";
    const string Keyword_Height = "DEBUG_HEIGHT_OFF";
    const string Keyword_Drape = "DEBUG_DRAPE_OFF";
    const string Keyword_Damage = "DEBUG_DAMAGE_OFF";
    const string Keyword_Scale = "DEBUG_SCALE_OFF";
    const string Keyword_Strand = "DEBUG_STRANDPOS_OFF";
    const string Keyword_All = "DEBUG_ALL_OFF";

    /// <summary>
    /// Unity calls this on enable, and Update also calls it for Alt+0, so it doubles as the reset.
    /// It clears all eight flags and disables all eight keywords regardless of their current state.
    /// </summary>
    void OnEnable()
    {
        trampleOff = false;
        windOff = false;
        heightOff = false;
        drapeOff = false;
        damageOff = false;
        scaleOff = false;
        strandOff = false;
        allOff = false;
        Shader.DisableKeyword(Keyword_Trample);
        Shader.DisableKeyword(Keyword_Wind);
        Shader.DisableKeyword(Keyword_Height);
        Shader.DisableKeyword(Keyword_Drape);
        Shader.DisableKeyword(Keyword_Damage);
        Shader.DisableKeyword(Keyword_Scale);
        Shader.DisableKeyword(Keyword_Strand);
        Shader.DisableKeyword(Keyword_All);
    }

    void Update()
    {
        // GetKey requires Left Alt to be held, while GetKeyDown is true only on the frame the
        // digit goes down, so holding a digit toggles once rather than every frame.
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha0))
        {
            OnEnable();
        }

        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha1))
        {
            // The flag is flipped first and then drives the keyword. The first Alt+1 sets
            // trampleOff to true and enables DEBUG_TRAMPLE_OFF, and the second press disables it
            // again.
            trampleOff = !trampleOff;
            if (trampleOff)
            {
                Shader.EnableKeyword(Keyword_Trample);
            }
            else
            {
                Shader.DisableKeyword(Keyword_Trample);
            }
        }

        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha2))
        {
            windOff = !windOff;
            if (windOff)
            {
                Shader.EnableKeyword(Keyword_Wind);
            }
            else
            {
                Shader.DisableKeyword(Keyword_Wind);
            }
        }

        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha3))
        {
            heightOff = !heightOff;
            if (heightOff)
            {
                Shader.EnableKeyword(Keyword_Height);
            }
            else
            {
                Shader.DisableKeyword(Keyword_Height);
            }
        }

        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha4))
        {
            drapeOff = !drapeOff;
            if (drapeOff)
            {
                Shader.EnableKeyword(Keyword_Drape);
            }
            else
            {
                Shader.DisableKeyword(Keyword_Drape);
            }
        }

        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha5))
        {
            damageOff = !damageOff;
            if (damageOff)
            {
                Shader.EnableKeyword(Keyword_Damage);
            }
            else
            {
                Shader.DisableKeyword(Keyword_Damage);
            }
        }

        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha6))
        {
            scaleOff = !scaleOff;
            if (scaleOff)
            {
                Shader.EnableKeyword(Keyword_Scale);
            }
            else
            {
                Shader.DisableKeyword(Keyword_Scale);
            }
        }

        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha7))
        {
            strandOff = !strandOff;
            if (strandOff)
            {
                Shader.EnableKeyword(Keyword_Strand);
            }
            else
            {
                Shader.DisableKeyword(Keyword_Strand);
            }
        }

        // Toggles its own keyword independently of the other seven. Turning it on does not change
        // their flags or keywords.
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Alpha8))
        {
            allOff = !allOff;
            if (allOff)
            {
                Shader.EnableKeyword(Keyword_All);
            }
            else
            {
                Shader.DisableKeyword(Keyword_All);
            }
        }
    }
}
