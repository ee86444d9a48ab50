/*
 * Every frame, sets or clears the SAM ECM affect on each SAM platoon of this commander according
 * to isAffectedByECM; HQManager also reads that flag to halve HQ radii.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.Commanders {
    public class CommanderHQManager : MonoBehaviour {
        Commander commander;

        [Header("Command range line")]
        public Material cmdLineMat;
        public Color cmdLineColor;

        public bool isAffectedByECM;

        void Start() {
            // The Commander must sit on the same GameObject; Update uses it without a null check.
            commander = GetComponent<Commander>();
        }

        void Update() {
            if (commander.side == eSides.White) {
                return;
            }

            for (int i = 0; i < commander.subordinatePlatoons.Count; i++) {
                var plt = commander.subordinatePlatoons[i];
                if (plt.displayType == eDisplayType.SAM) {
                    if (this.isAffectedByECM == true) {
                        plt.modifiers.EnableAffect(eAffectType.Affect_SAM_ECM);
                    } else {
                        plt.modifiers.DisableAffect(eAffectType.Affect_SAM_ECM);
                    }
                }
            }
        }
    }
}
