/*
 * Holds the serializable state of one platoon stack between battles: its size, remaining and
 * deployed unit counts, ammo, veterancy, callsign, losses and kills. A fresh save made from a
 * PlatoonArticle starts full with nothing deployed. A save made from a live StackBase counts the
 * units of the deployed platoon, and for a company also those of its subordinate platoons.
 * UndeployStack folds the deployed units back into the stack and takes veterancy and ammo from the
 * platoon's own save. TakePersistentData carries counts and history over from another save when
 * the article changes. StackBase.UNLIM marks an unlimited stack and carries through into
 * totalCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.SaveStates
{
    [Serializable]
    public class StackKillRecord
    {
        public int count;
        public string pltParamGUID;
    }

    [Serializable]
    public class StackAirKillRecord
    {
        public int count;
        public string airUnitParamGUID;
    }

    [Serializable]
    public class StackSaveState 
    {
        public int totalCount {
            get
            {
                // Either count being UNLIM makes the total UNLIM; otherwise the counts add, so 3
                // in the stack and 2 deployed give 5.
                if (stackCount != StackBase.UNLIM && deployedCount != StackBase.UNLIM) { return stackCount + deployedCount; }
                else { return StackBase.UNLIM; }
            } }

        public int maxSize;
        public int stackCount;
        public int deployedCount;
        public float ammo01;
        public eVeterancy xpLevel;
        public string callsign;
        public bool hasDeployedPlt;
        public int totalLosses;

        // kills record
        public List<StackKillRecord> killRecords;
        public List<StackAirKillRecord> airkillRecords;

        public StackSaveState(PlatoonArticle pltArticle)
        {
            maxSize = pltArticle.isLimitedStack ? pltArticle.unitLimit : StackBase.UNLIM;
            // A limited stack starts full, so stackCount equals maxSize; an unlimited one gets
            // UNLIM in both.
            stackCount = pltArticle.isLimitedStack ? pltArticle.unitLimit : StackBase.UNLIM;
            deployedCount = 0;
            xpLevel = pltArticle.initXPlevel;
            hasDeployedPlt = false;
            ammo01 = 1f;
            totalLosses = 0;
            killRecords = new List<StackKillRecord>();
            airkillRecords = new List<StackAirKillRecord>();
        }

        public StackSaveState(StackBase pltStack)
        {
            // Unlimited stacks set every count to UNLIM, so totalCount also reports UNLIM for
            // them.
            if (!pltStack.isLimited)
            {
                maxSize = StackBase.UNLIM;
                stackCount = StackBase.UNLIM;
                deployedCount = StackBase.UNLIM;
                hasDeployedPlt = pltStack.platoon != null;
            }
            else
            {
                maxSize = pltStack.maxCapacity;
                stackCount = pltStack.remainingStackUnits;
                hasDeployedPlt = pltStack.platoon != null;
                deployedCount = hasDeployedPlt ? pltStack.platoon.unitCount : 0;
                if (hasDeployedPlt && pltStack.platoon.isCompany)
                {
                    // A company also counts every unit of its subordinate platoons, so a leader
                    // with 4 and two subordinates with 3 each gives a deployedCount of 10.
                    deployedCount += pltStack.platoon.leaderModule.slavePlts.Sum(s => s.unitCount); 
                }
            }
                
            // While a platoon is deployed, its own veterancy and ammo are newer than the stack's
            // stored values, so they take priority.
            xpLevel = hasDeployedPlt ? pltStack.platoon.experience.XPLevel : pltStack.stackXPLevel;
            callsign = pltStack.callsign;
            ammo01 = hasDeployedPlt ? pltStack.platoon.ammo.ammo01 : pltStack.ammo01;
            totalLosses = pltStack.unitsLost;

            // Each kill record's platoon reference is stored as a GUID so the record can be
            // serialized.
            killRecords = new List<StackKillRecord>();
            foreach (StackBase.KillRecord kRecord in pltStack.killRecords)
            {
                StackKillRecord record = new StackKillRecord();
                record.count = kRecord.count;
                record.pltParamGUID = GUIDManager.SOtoGuid(kRecord.plt);
                killRecords.Add(record);
            }
        }

        public void UndeployStack(PlatoonSaveState pltSave, bool fullAmmoRestore)
        {
            // Deployed units return to the stack before deployedCount is zeroed below; an
            // unlimited stack keeps UNLIM.
            if (stackCount != StackBase.UNLIM) { stackCount += deployedCount; }
            if (hasDeployedPlt)
            {
                xpLevel = pltSave.xpLevel;
                PlatoonParameters pltParams = GUIDManager.GuidToSO<PlatoonParameters>(pltSave.pltParams);
                // Heavy artillery and helicopters keep their real remaining ammo, while other
                // platoons get at least 0.33, so 0.1 becomes 0.33 and 0.5 stays 0.5.
                float ammoLeft = pltParams.isHeavyArtillery || pltParams.isHelicopter ? pltSave.ammoLeft : Mathf.Max(0.33f, pltSave.ammoLeft);
                ammo01 = fullAmmoRestore ? 1 : ammoLeft;
            }

            hasDeployedPlt = false;
            deployedCount = 0;
        }

        public void TakePersistentData(StackSaveState otherSave, PlatoonArticle pltArticle, PlatoonArticle oldPltArticle)
        {
            // The other save's count is shifted by the change in the article's unit limit: old
            // limit 4, new limit 6 and 3 units left give 5.
            int defChange = pltArticle.unitLimit - oldPltArticle.unitLimit;
            stackCount = otherSave.stackCount + defChange;
            // Veterancy never drops below the new article's starting level.
            xpLevel = (eVeterancy)Mathf.Max((int)pltArticle.initXPlevel, (int)otherSave.xpLevel);
            ammo01 = 1;
            callsign = otherSave.callsign;
            // ToList gives this save its own list, although the record objects in it are shared
            // with the other save.
            killRecords = otherSave.killRecords.ToList();
        }
    }
}
