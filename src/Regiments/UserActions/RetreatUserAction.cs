/*
 * Handles the retreat command for the selected platoons. During deployment it takes them off the
 * field with Undeploy. In normal input state it issues one RetreatOrder. With no selection, or
 * with input disabled, it does nothing.
 */
using meldefen.Regiments.Platoons;
using System.Linq;

namespace meldefen.Regiments.UserActions
{
    public class RetreatUserAction : UserAction
    {
        public static RetreatUserAction instance { get { return ia.instance; } }

        public void RetreatSelectedGroup()
        {
            if (!hasGroupSelected) return;
            if (inputState.isInputDisabled) return;
            if (inputState.isInDeployment)
            {
                DoDeploymentRemoval();
                return;
            }
            if (inputState.isNormal)
            {
                DoNormalRetreat();
            }
        }

        private void DoNormalRetreat()
        {
            var selectedPlts = selection.list;
            // Platoons whose timeAlive is under 2 are left out. If none remain, no order is
            // issued.
            var retreatablePlts = selectedPlts.Where(plt => plt.timeAlive >= 2f).ToList();
            if (retreatablePlts.Count == 0) return;

            new RetreatOrder(retreatablePlts).Issue();
        }

        private void DoDeploymentRemoval()
        {
            var selectedPlts = selection.list;
            // The loop always takes index 0, so it ends only once each Undeploy call removes its
            // platoon from selection.list.
            while (selectedPlts.Count > 0)
            {
                selectedPlts[0].Undeploy();
            }
        }

        private static SceneSingletonAccessor<RetreatUserAction> ia = new SceneSingletonAccessor<RetreatUserAction>();
    }
}
