/*
 * Shows timed buff effects across this platoon's units. AddBuffGFX creates a record for a prefab
 * and duration holding the current units, and units that later join or leave the platoon are added
 * to or removed from every live record. Update advances each timer and drops records whose time
 * has run out.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;

public class PlatoonBuffGFX : PlatoonBaseClass
{
    private List<PltBuffGFXRecord> records = new List<PltBuffGFXRecord>();
    private void Start()
    {
        PlatoonEvents.UnitAdded += UnitAddedHandler;
        PlatoonEvents.UnitRemoved += UnitRemovedHandler;
    }
    private void OnDisable()
    {
        PlatoonEvents.UnitAdded -= UnitAddedHandler;
        PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
    }
    private void Update()
    {
        for (int i = 0; i < records.Count; i++)
        {
            records[i].UpdateTime(Time.deltaTime);
        }
        // Walking backward keeps indices valid while RemoveAt shifts later records down.
        for (int i = records.Count - 1; i >= 0; i--)
        {
            if(records[i].timeRemaining <= 0)
            {
                records.RemoveAt(i);
            }
        }
    }

    public void AddBuffGFX(GameObject prefab, float duration)
    {
        PltBuffGFXRecord record = new PltBuffGFXRecord(prefab, duration);
        for (int i = 0; i < unitManager.unitCount; i++)
        {
            record.AddUnit(unitManager.units[i]);
        }
        records.Add(record);
    }

    private void UnitAddedHandler(UnitCore unit)
    {
        // Unit events from other platoons are ignored.
        if(unit.platoon != this.platoon)
        {
            return;
        }
        for (int i = 0; i < records.Count; i++)
        {
            records[i].AddUnit(unit);
        }
    }
    private void UnitRemovedHandler(UnitCore unit, UnitDeathEventData uded)
    {
        if (unit.platoon != this.platoon)
        {
            return;
        }
        for (int i = 0; i < records.Count; i++)
        {
            records[i].RemoveUnit(unit);
        }
    }
}
