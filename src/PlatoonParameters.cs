/*
 * Defines one platoon type as an editable asset: the unit parameters and squad rigs it uses, its
 * display type, prices, formation settings and optional overrides. Most category flags are derived
 * from displayType alone, and each override pair chooses between a local value and the one held by
 * unitParameters. There are two price schemes: price scales pricePerUnit by maxUnitCount and adds
 * additionalPrice, while campaignPrice takes a flat cost per display type that
 * campaignPricePerUnit spreads over the units.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Dismounts.Rigging;
using meldefen.Regiments;
using meldefen.Regiments.Vision;
using meldefen.Regiments.Units;
using Sirenix.OdinInspector;
using meldefen;
using meldefen.Localization;
using meldefen.Regiments.Dismounts;

[CreateAssetMenu(menuName = "Gameplay/Platoon/PlatoonParameters")]
public class PlatoonParameters : ScriptableObject
{
    public UnitParameters unitParameters;
    public UnitSquadRig squadRig;
    public UnitWpnSquadRig weaponsSquadRig;
    public PlatoonParameters carryPlt;//a helo can carry a platoon of infantry
    [Space(5)]
    public eDisplayType displayType;
    public eDisplayMod displayModifier1;
    public eDisplayMod displayModifier2;
    [Space(5)]
    public List<PlatoonParameters> slavePlts;
    public eMoveNavType navType;
    public eTargetType targetType;
    public bool AIHint_isCQC = false;
    public bool AIHint_uselessWithoutInf = false;
    [Range(0, 200)]
    public int pricePerUnit = 100;
    [Range(-100, 300)]
    public int additionalPrice = 0;
    public int unitsPerCarrier = 1;


    public float coyFormationWidth = 120;
    public bool overrideFormWidth = false;
    public Vector3 coyFormOffset = new Vector3(0, 0, 10);

    [HeaderAttribute("Overrides")]
    public bool overrideDescription = false;
    public UnitDescription altDesc;
    private string strprice { get { return price.ToString(); } }
    public UnitDescription description
    {
        get
        {
            // With overrideDescription set, altDesc is returned even when it is null; the stealth
            // and sensor properties below follow the same flag-or-base pattern.
            return overrideDescription ? altDesc : unitParameters.description;
        }
    }
    public bool overrideStealth = false;
    public float altStealthMod;
    public float stealthMod
    {
        get
        {
            return overrideStealth ? altStealthMod : unitParameters.stealtMod;
        }
    }
    public bool overrideAmmo = false;
    public int altAmmoPerUnit;

    public bool overrideSensors = false;
    public SensorParameters altSensors;
    public SensorParameters sensorParams
    {
        get
        {
            return overrideSensors ? altSensors : unitParameters.commonSensor;
        }
    }
    /// <summary>
    /// The inspector range keeps this at least 1, which the divisions in campaignPricePerUnit and
    /// GetAdjustedPrice rely on.
    /// </summary>
    [Range(1, 6)]
    public int maxUnitCount = 4;
    public int supplyPointsPerUnit = 75;

    public float HQRadius { get { return unitParameters.HQRadius; } }
    private bool coyInSlavesList
    {
        get
        {
            // An empty slavePlts list gives false.
            return slavePlts.Exists(s => s.isCompany == true);
        }
    }
    public bool isHQ
    {
        get { return displayType == eDisplayType.Command; }
    }
    public bool isCompany
    {
        get { return (displayType == eDisplayType.Company || displayType == eDisplayType.ArmorCompany); }
    }
    public bool isCarrier { get { return displayType == eDisplayType.TransportHelo; } }
    public bool isSupply
    {
        get { return displayType == eDisplayType.SupplyHelo || displayType == eDisplayType.Supply; }
    }

    public int campaignPricePerUnit
    {
        get
        {
            // Mathf.RoundToInt rounds halves to the even integer: a campaignPrice of 150 over 4
            // units is 37.5 and becomes 38, while 50 over 4 is 12.5 and becomes 12.
            return Mathf.RoundToInt((float)campaignPrice / maxUnitCount);
        }
    }
    public int price
    {
        // With the defaults, 100 per unit × 4 units + 0 gives 400; additionalPrice can also lower
        // the total, down to -100 in the inspector.
        get { return pricePerUnit * maxUnitCount + additionalPrice; }
    }
    public string displayName
    {
        get
        {
            // Dismount-only platoons are named from their squad rigs; all others use the localized
            // long name of the description, which itself may be overridden.
            return isOnlyDismounts ? infDisplayName : LocalizationManager.GetString(description.GetGameLongLocIDs());
        }
    }

    public string infDisplayName
    {
        // The weapons squad's name is appended after a space only when that rig exists and its
        // showName is set; infLocIDs does the same with a space and a newline.
        get { return hasWpnSquad && weaponsSquadRig.showName ? squadRig.displayName + " " + weaponsSquadRig.displayName : squadRig.displayName; }
    }
    public string infLocIDs
    {
        get { return hasWpnSquad && weaponsSquadRig.showName ? squadRig.locID + " \n" + weaponsSquadRig.locID : squadRig.locID; }
    }
    /// <summary>
    /// A set overrideFormWidth wins; otherwise helicopters take the helicopter global width and
    /// everything else takes the standard one.
    /// </summary>
    public float formationWidth { get { return overrideFormWidth ? customFormWidth : (isHelicopter ? GLOBALS.PLATOON_FORMATION_WIDTH_HELO : GLOBALS.PLATOON_FORMATION_WIDTH); } }
    public float customFormWidth = 20;
    /// <summary>
    /// hasWpnSquad and isMechanized are only null checks on the weapons and squad rigs.
    /// </summary>
    public bool hasWpnSquad { get { return weaponsSquadRig != null; } }
    public bool isHelicopter { get { return displayType == eDisplayType.AtkHelo || displayType == eDisplayType.ReconHelo || displayType == eDisplayType.SupplyHelo || displayType == eDisplayType.TransportHelo; } }
    public bool isMechanized { get { return squadRig != null; } }
    public bool isOnlyDismounts { get { return displayType == eDisplayType.AirAssault || displayType == eDisplayType.TruckInf; } }
    public bool isArtillery { get { return displayType == eDisplayType.MLRS || displayType ==eDisplayType.Artillery|| displayType == eDisplayType.Mortar; } }
    public bool isHeavyArtillery { get { return displayType == eDisplayType.MLRS || displayType==eDisplayType.Artillery; } }
    public bool isStatic { get { return unitParameters.unitArchetype == UnitParameters.eUnitArchetype.Static; } }
    public bool isAA { get { return displayType == eDisplayType.AntiAir || displayType == eDisplayType.SAM; } }

    /// <summary>
    /// Example: 4 units with two attached platoons of 3 each gives 10.
    /// </summary>
    public int totalUnitCount { get { return maxUnitCount + slavePlts.Sum(s => s.maxUnitCount); } }
    public string strBoidCount { get { return string.Format("Soldier Count: {0}", GetTotalBoidCount(maxUnitCount)); } }
    /// <summary>
    /// The squad rig's boids are added once per unit but the weapons squad's only once, so for 4
    /// units, 9-boid squads and a 5-boid weapons squad the list holds 41; GetTotalBoidCount returns
    /// the same count without building the list.
    /// </summary>
    public List<UnitBoidParameters> GetAllBoids(int unitCount)
    {
        List<UnitBoidParameters> allBoids = new List<UnitBoidParameters>();
        for (int i = 0; i < unitCount; i++)
        {
            allBoids.AddRange(squadRig.boids);
        }

        if (hasWpnSquad)
        {
            allBoids.AddRange(weaponsSquadRig.boids);
        }
        return allBoids;
    }
    public int GetTotalBoidCount(int unitCount)
    {
        int count = squadRig.boids.Count * unitCount;
        if (hasWpnSquad)
        {
            count += weaponsSquadRig.boids.Count;
        }
        return count;
    }
    /// <summary>
    /// returns the price of the platoon given a unit count (if the mission required less units then the platoon can handle).
    /// </summary>
    public int GetAdjustedPrice(int actualUnitCount)
    {
        // Float division keeps the fraction: a price of 400 with 3 of 4 units gives 0.75 and an
        // adjusted price of 300.
        float multi = (float)actualUnitCount / (float)maxUnitCount;
        return Mathf.RoundToInt(price * multi);
    }
    public int campaignPrice
    {
        get
        {
            // Display types not listed below keep 75; the regular price fields play no part here.
            int baseCost = 75;
            if (displayType == eDisplayType.AtkHelo)
            {
                baseCost = 150;
            }
            else if (displayType == eDisplayType.ReconHelo)
            {
                baseCost = 100;
            }
            else if (displayType == eDisplayType.Company)
            {
                baseCost = 125;
            }
            else if (displayType == eDisplayType.ArmorCompany)
            {
                baseCost = 150;
            }
            else if (displayType == eDisplayType.Motorized)
            {
                baseCost = 50;
            }
            else if (displayType == eDisplayType.Mechanized)
            {
                baseCost = 100;
            }
            else if (displayType == eDisplayType.TransportHelo)
            {
                baseCost = 100;
            }
            else if (displayType == eDisplayType.EngArmor)
            {
                baseCost = 100;
            }
            else if (displayType == eDisplayType.Artillery || displayType == eDisplayType.MLRS)
            {
                baseCost = 150;
            }
            else if (displayType == eDisplayType.Command)
            {
                baseCost = 150;
            }
            else if (displayType == eDisplayType.Supply || displayType == eDisplayType.SupplyHelo)
            {
                baseCost = 50;
            }
            int supportPlatoonCost = 0;
            return baseCost + supportPlatoonCost;
        }
    }

}
