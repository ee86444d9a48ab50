/*
 * Describes the named pieces of a vehicle model and finds their GameObjects by name. Each
 * ModelPart pairs an eModelPart target with exact names, matched whole and ignoring case, and
 * wildcards, matched as substrings and ignoring case, plus camo, overpaint and a GPU skeleton part
 * ID. The static properties build a fresh part, or a fresh array of parts for the templates, on
 * every read, so callers can edit what they get back. FindGO returns the first matching object in
 * list order, and FindGOs collects every matching object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging
{
    public class ModelPart
    {
        /// <summary>
        /// Several parts share one ID: mantlet, gun, coax and ATGM all use PARTID_TURWPN, and
        /// tracks and wheel both use PARTID_CHASSIS.
        /// </summary>
        public const int PARTID_HULL = 0;
        public const int PARTID_CHASSIS = 1;
        public const int PARTID_TUR = 2;
        public const int PARTID_CUPOLA = 3;
        public const int PARTID_CUPOLA_2 = 4;
        public const int PARTID_TURWPN = 5;
        public const int PARTID_CUPWPN = 6;
        public const int PARTID_CUPWPN2 = 7;
        public const int PARTID_RADAR = 8;

        /// <summary>
        /// A part's target need not match its property name: MG_2 targets MG, MG_end_2 targets
        /// MG_end, and wheel targets wheels. Code that filters by target therefore cannot tell MG
        /// from MG_2.
        /// </summary>
        public enum eModelPart
        {
            hull,
            turret,
            cupola,
            gun, ATGM, coax, MG, gun_end, ATGM_end, launcher_end, MG_end, tracks, wheels, glass, rotor_main, rotor_tail,
            exhaust, radar, wingtip, mantlet, coax_end, wheel, pylon, cupola_2, missile, ffar,
            blades_main, blades_tail, blur_main, blur_tail, chassis, prop_r, prop_l, prop_b, skeleton_base,
                  inf_reserved1, inf_reserved2, decal1, decal2, decal3, casing_eject, crew_main,
            clutter_turret, clutter_hull, extras, decal_extra_hull, decal_extra_turret
        }
        public enum eModelPartSide { NA, left, right }
        public eModelPart target { get; private set; }
        public float overpaint { get; private set; }
        public float camoValue { get; private set; }
        /// <summary>
        /// Stays -1 when a constructor gets no ID, as for gun_end, the end markers and the rotor
        /// parts.
        /// </summary>
        public int gpuSkeletonPartID { get; private set; } //to map to part ID in GPU skeleton's part ref set
        

        public List<string> nameVariants { get; private set; }
        public List<string> nameWildcards { get; private set; }

        /// <summary>
        /// Main constructor. It stores both lists as given, and the other three overloads chain
        /// into it.
        /// </summary>
        public ModelPart(eModelPart target, List<string> nameVariants, List<string> nameWildcards, float camoValue, float UNUSED_VALUE__2, float overpaint, int gpuSkeletonPartID = -1)
        {
            this.target = target;
            this.nameVariants = nameVariants;
            this.nameWildcards = nameWildcards;
            this.camoValue = camoValue;
            this.overpaint = overpaint;
            this.gpuSkeletonPartID = gpuSkeletonPartID;
        }
        /// <summary>
        /// Exact names only, with wildcards starting as an empty list.
        /// </summary>
        public ModelPart(eModelPart target, List<string> nameVariants, float camoValue, float UNUSED_VALUE__2, float overpaintValue, int gpuSkeletonPartID = -1)
            : this(target, nameVariants, new List<string>(), camoValue, UNUSED_VALUE__2, overpaintValue, gpuSkeletonPartID) { }


        /// <summary>
        /// A single exact name. For example, a name of pelvis would match an object named Pelvis.
        /// </summary>
        public ModelPart(eModelPart target, string name, float camoValue, float UNUSED_VALUE_2, float overpaintValue, int gpuSkeletonPartID = -1)
            : this(target, new List<string>() { name }, new List<string>(), camoValue, UNUSED_VALUE_2, overpaintValue, gpuSkeletonPartID) { }

        /// <summary>
        /// Uses the enum name as the only exact name, so glass matches an object called glass or
        /// GLASS, and coax matches one called coax.
        /// </summary>
        public ModelPart(eModelPart target, float camoValue, float UNUSED_VALUE__2, float overpaintValue, int gpuSkeletonPartID = -1)
            : this(target, new List<string>() { target.ToString() }, new List<string>(), camoValue, UNUSED_VALUE__2, overpaintValue, gpuSkeletonPartID) { }




        /// <summary>
        /// True when FindGO finds a match among the parent's children.
        /// </summary>
        public static bool PartExists(ModelPart part, GameObject parentGO)
        {
            return FindGO(part, parentGO) != null;
        }
        public static bool PartExists(ModelPart part, List<GameObject> objects)
        {
            return FindGO(part, objects) != null;
        }

        /// <summary>
        /// Searches the list that GetAllChildGOs returns for the parent's transform.
        /// </summary>
        public static GameObject FindGO(ModelPart part, GameObject parentGO)
        {
            return FindGO(part, parentGO.transform.GetAllChildGOs());
        }
        /// <summary>
        /// Objects are checked in list order, exact names before wildcards, and the first object
        /// matching either wins. With radar's wildcard radar and objects [radar_mount, radar], the
        /// result is radar_mount even though a later object matches more closely. Returns null when
        /// nothing matches or the list is empty.
        /// </summary>
        public static GameObject FindGO(ModelPart part, List<GameObject> objects)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject foundGO = objects[i];
                string foundName = foundGO.name;
                for (int j = 0; j < part.nameVariants.Count; j++)
                {
                    if (part.nameVariants[j].Equals(foundName, StringComparison.OrdinalIgnoreCase))
                    {
                        return foundGO;
                    }
                }
                for (int j = 0; j < part.nameWildcards.Count; j++)
                {
                    if (foundName.Contains(part.nameWildcards[j], StringComparison.OrdinalIgnoreCase))
                    {
                        return foundGO;
                    }
                }
            }

            return null;
        }

        public static List<GameObject> FindGOs(ModelPart part, GameObject parentGO)
        {
            return FindGOs(part, parentGO.transform.GetAllChildGOs());
        }
        public static List<GameObject> FindGOs(ModelPart part, List<GameObject> objects)
        {
            return FindGOs(objects, part.nameVariants, part.nameWildcards);
        }
        public GameObject FindGO(List<GameObject> objects) => FindGO(this, objects);
        public List<GameObject> FindGOs(List<GameObject> objects) => FindGOs(this, objects);
        /// <summary>
        /// Each object is added at most once, because an exact hit stops the name loop and skips
        /// the wildcards, and the first wildcard hit stops that loop. Results keep the order of
        /// objects. Example: with variants {MG} and wildcards {MG_}, objects MG, mg_a and Gun give
        /// MG by exact name and mg_a by wildcard, and Gun is skipped. A list that IsNullOrEmpty
        /// reports is skipped.
        /// </summary>
        public static List<GameObject> FindGOs(List<GameObject> objects, List<string> nameVariants, List<string> nameWildcards)
        {
            var resGOs = new List<GameObject>();

            for (int i = 0; i < objects.Count; i++)
            {
                GameObject foundGO = objects[i];
                string foundName = foundGO.name;
                bool foundByName = false;

                if(!nameVariants.IsNullOrEmpty())
                {
                    for (int j = 0; j < nameVariants.Count; j++)
                    {
                        if (nameVariants[j].Equals(foundName, StringComparison.OrdinalIgnoreCase))
                        {
                            resGOs.Add(foundGO);
                            foundByName = true;  //try to avoid having two wildcards, or the same name variant and the same item hit for both
                            break;
                        }
                    }
                }
                
                if(!foundByName && !nameWildcards.IsNullOrEmpty())
                {
                    for (int k = 0; k < nameWildcards.Count; k++)
                    {
                        if (foundName.Contains(nameWildcards[k], StringComparison.OrdinalIgnoreCase))
                        {
                            resGOs.Add(foundGO);
                            break;
                        }
                    }
                }

            }

            return resGOs;
        }

        /// <summary>
        /// Each part getter builds a new ModelPart with new lists on every read, so two reads never
        /// return the same instance.
        /// </summary>
        public static ModelPart hull { get { return new ModelPart(eModelPart.hull, new List<string>() { "hull", "Hull", "hull_details", "fuselage" }, 1f, 1f, 1f, PARTID_HULL); } }
        public static ModelPart turret { get { return new ModelPart(eModelPart.turret, new List<string>() { "turret", "Turret", "turret_details", "turret_mesh" }, 1f, 1f, 1f, PARTID_TUR); } }
        public static ModelPart cupola { get { return new ModelPart(eModelPart.cupola, new List<string>() { "cupola", "cupola_details" }, 1f, 1f, 0f, PARTID_CUPOLA); } }
        public static ModelPart cupola_2 { get { return new ModelPart(eModelPart.cupola_2, new List<string> { "cupola_2", "cupola_2_details" }, 1f, 1f, 0f, PARTID_CUPOLA_2); } }
        /// <summary>
        /// Radar has no exact names, so any object whose name contains radar, such as Radar_Dish,
        /// matches.
        /// </summary>
        public static ModelPart radar { get { return new ModelPart(eModelPart.radar, new List<string>(), new List<string>() { "radar" }, 0.3f, 1f, 0f, PARTID_RADAR); } }
        public static ModelPart crew_main { get { return new ModelPart(eModelPart.crew_main, new List<string>() { "crew_gunner", "pilot" }, 0f, 1f, 0f); } }

        //weapons
        public static ModelPart mantlet { get { return new ModelPart(eModelPart.mantlet, new List<string>() { "mantlet", "mantle", "mount" }, 1f, 1f, 0f,  PARTID_TURWPN); } }
        /// <summary>
        /// Exact names only, so gun_mount or gun_end does not match here, while an object named
        /// launcher or GUN2 does.
        /// </summary>
        public static ModelPart gun { get { return new ModelPart(eModelPart.gun, new List<string> { "gun", "gun0", "gun1", "gun2", "gun3", "gun4", "gun5", "gun6", "gun7", "gun", "gun_0", "gun_1", "gun_2", "gun_3", "Gun", "launcher" }, 1f, 1f, 0f, PARTID_TURWPN); } }
        /// <summary>
        /// The wildcards let numbered ends match. For example, Muzzle_01 contains muzzle_ when case
        /// is ignored.
        /// </summary>
        public static ModelPart gun_end { get { return new ModelPart(eModelPart.gun_end, new List<string>(), new List<string>() { "gun_end", "launcher_end", "muzzle_" }, 1f, 1f, 0f); } }
        public static ModelPart casing_eject { get { return new ModelPart(eModelPart.casing_eject, new List<string>(), new List<string> { "casing_eject" }, 1f, 1f, 0f); } }

        public static ModelPart extras { get { return new ModelPart(eModelPart.extras, new List<string>(), new List<string> { "extra_", "smoke_launcher_set_" }, 1f, 1f, 0f); } } //including but not limited to smoke launchers set. beware, can introduce possible double hits in land rigging if used together with hull/turret
        /// <summary>
        /// Mixes exact names with the atgm_l and atgm_r wildcards, so an object such as atgm_left
        /// matches by wildcard.
        /// </summary>
        public static ModelPart ATGM { get { return new ModelPart(eModelPart.ATGM, new List<string> { "atgm", "atgm_1", "atgm_2", "atgm 1", "atgm 2", "atgm 3" }, new List<string> { "atgm_l", "atgm_r" }, 1f, 1f, 0f, PARTID_TURWPN); } }
        public static ModelPart ATGM_end { get { return new ModelPart(eModelPart.ATGM_end, new List<string> { "atgm_end" }, new List<string> { "atgm_end_" }, 1f, 1f, 0f); } }


        /// <summary>
        /// MG and MG_2 share the MG target and differ only in name and part ID. Exact matching
        /// keeps MG from picking up an object named MG_2.
        /// </summary>
        public static ModelPart MG { get { return new ModelPart(eModelPart.MG, new List<string> { "MG" }, 0f, 1f, 0f, PARTID_CUPWPN); } }
        public static ModelPart MG_end { get { return new ModelPart(eModelPart.MG_end, new List<string> { "MG_end" }, 1f, 1f, 0f); } }
        public static ModelPart MG_2 { get { return new ModelPart(eModelPart.MG, new List<string> { "MG_2" }, 0f, 1f, 0f, PARTID_CUPWPN2); } }
        public static ModelPart MG_end_2 { get { return new ModelPart(eModelPart.MG_end, new List<string> { "MG_end_2" }, 1f, 1f, 0f); } }


        public static ModelPart tracks { get { return new ModelPart(eModelPart.tracks, new List<string> { "track", "tracks", "track_l0", "track_r0" }, 0f, 0f, 0f, PARTID_CHASSIS); } }
        /// <summary>
        /// Tracks match only by exact name, while wheel matches any name containing wheel, so
        /// wheel_01 through wheel_12 all count. Both use PARTID_CHASSIS.
        /// </summary>
        public static ModelPart wheel { get { return new ModelPart(eModelPart.wheels, new List<string>(), new List<string>() { "wheel", "wheels" }, 0f, 0f, 0f, PARTID_CHASSIS); } }

        public static ModelPart rotor_main { get { return new ModelPart(eModelPart.rotor_main, new List<string> { "MainRotor", "rotor_main" }, 0f, 1f, 0f); } }
        public static ModelPart rotor_tail { get { return new ModelPart(eModelPart.rotor_tail, new List<string> { "TailRotor", "rotor_tail" }, 0f, 1f, 0f); } }
        public static ModelPart blades_main { get { return new ModelPart(eModelPart.blades_main, new List<string>() { "blades_main" }, 0f, 1f, 0f); } }
        public static ModelPart blades_tail { get { return new ModelPart(eModelPart.blades_tail, new List<string>() { "blades_tail" }, 0f, 1f, 0f); } }
        public static ModelPart blur_main { get { return new ModelPart(eModelPart.blur_main, new List<string>() { "blur_main", "main_blur" }, 0f, 1f, 0f); } }
        public static ModelPart blur_tail { get { return new ModelPart(eModelPart.blur_tail, new List<string>() { "blur_tail", "tail_blur" }, 0f, 1f, 0f); } }

        public static ModelPart glass { get { return new ModelPart(eModelPart.glass, 0f, 1f, 0f); } }



        public static ModelPart coax { get { return new ModelPart(eModelPart.coax, 1f, 1f, 1f, PARTID_TURWPN); } }
        public static ModelPart coax_end { get { return new ModelPart(eModelPart.coax_end, 1f, 1f, 1f); } }

        /// <summary>
        /// The clutter parts match by substring, so hull_clutter_box matches clutter_hull and
        /// turret_clutter_net matches clutter_turret.
        /// </summary>
        public static ModelPart clutter_turret { get { return new ModelPart(eModelPart.clutter_turret, new List<string>(), new List<string> { "turret_clutter_" }, 0f, 1f, 0f); } }
        public static ModelPart clutter_hull { get { return new ModelPart(eModelPart.clutter_hull, new List<string>(), new List<string> { "hull_clutter_" }, 0f, 1f, 0f); } }

        public static ModelPart pylon { get { return new ModelPart(eModelPart.pylon, new List<string>(), new List<string> { "pylon" }, 1f, 1f, 1f); } }
        public static ModelPart ffar { get { return new ModelPart(eModelPart.ffar, new List<string>(), new List<string> { "ffar" }, 1f, 1f, 1f); } }
        public static ModelPart missile { get { return new ModelPart(eModelPart.missile, new List<string>(), new List<string> { "missile" }, 0f, 1f, 1f); } }

        public static ModelPart prop_r { get { return new ModelPart(eModelPart.prop_r, new List<string> { "prop_R" }, 0f, 1f, 1f); } }
        public static ModelPart prop_l { get { return new ModelPart(eModelPart.prop_l, new List<string> { "prop_L" }, 0f, 1f, 1f); } }
        public static ModelPart prop_b { get { return new ModelPart(eModelPart.prop_b, new List<string> { "prop_B" }, 0f, 1f, 1f); } }
        public static ModelPart skeleton_base { get { return new ModelPart(eModelPart.skeleton_base, new List<string> { "pelvis" }, 1f, 1f, 1f); } }

        public static ModelPart decal1 { get { return new ModelPart(eModelPart.decal1, new List<string> { "decal1", "decal_1" }, 1f, 1f, 1f); } }
        public static ModelPart decal2 { get { return new ModelPart(eModelPart.decal2, new List<string> { "decal2", "decal_2" }, 1f, 1f, 1f); } }
        public static ModelPart decal3 { get { return new ModelPart(eModelPart.decal3, new List<string> { "decal3", "decal_3" }, 1f, 1f, 1f); } }


        //crewless
        public static ModelPart[] heloHullTemplate_LOD0 { get { return new ModelPart[] { hull, wheel, pylon, ffar, missile, turret, ATGM, gun}; } }
        /// <summary>
        /// Template getters return a new array of freshly built parts on every read, so a caller
        /// can convert the result and edit it freely.
        /// </summary>
        public static ModelPart[] landTemplate_LOD0 { get { return new ModelPart[] { hull, turret, cupola, cupola_2, gun, coax, ATGM, radar, mantlet, missile, MG, MG_2 }; } }
        public static ModelPart[] landTemplate_Full { get { return new ModelPart[] { hull, turret, cupola, cupola_2, gun, coax, ATGM, radar, mantlet, missile, MG, MG_2 }; } }
        public static ModelPart[] landTemplate_Full_LOD2 { get { return new ModelPart[] { hull, turret, gun, mantlet, missile, wheel}; } }

        public static ModelPart[] hullTemplate_Dead { get { return new ModelPart[] { hull, tracks, wheel }; } }
        public static ModelPart[] hullTemplate_LOD2 { get { return new ModelPart[] { hull }; } }

        public static ModelPart[] heloHullTemplate_LOD1 { get { return new ModelPart[] { hull, wheel, pylon, ffar, missile, turret, gun, gun_end }; } }

        


        public static ModelPart[] turretTemplate_LOD1 { get { return new ModelPart[] { turret, cupola, cupola_2, MG, MG_2, coax, ATGM, radar, missile }; } }
        public static ModelPart[] turretTemplate_LOD2 { get { return new ModelPart[] { turret, gun, missile }; } }
        public static ModelPart[] turretTemplate_LOD2_extended { get { return new ModelPart[] { turret, gun, missile, ATGM }; } }


        public static ModelPart[] heloTemplate { get { return new ModelPart[] { hull, wheel, pylon, ffar, missile, ATGM, ATGM_end, turret, gun, gun_end, glass }; } }


        public static ModelPart[] turretTemplate { get { return new ModelPart[] { turret, crew_main }; } }
        public static ModelPart[] cupolaTemplate { get { return new ModelPart[] { cupola }; } }
        public static ModelPart[] cupola2Template { get { return new ModelPart[] { cupola_2 }; } }
        public static ModelPart[] atgmTemplate { get { return new ModelPart[] { ATGM, ATGM_end }; } }
        /// <summary>
        /// Each MG template pairs the gun with its own end part. mg2Template uses the _2 names, so
        /// by name the two sets never find each other's objects.
        /// </summary>
        public static ModelPart[] mgTemplate { get { return new ModelPart[] { MG, MG_end }; } }
        public static ModelPart[] mg2Template { get { return new ModelPart[] { MG_2, MG_end_2 }; } }
        public static ModelPart[] coaxTemplate { get { return new ModelPart[] { coax, coax_end }; } }
        public static ModelPart[] gunTemplate { get { return new ModelPart[] { gun, gun_end, missile }; } }
        public static ModelPart[] mantletGunTemplate { get { return new ModelPart[] { mantlet, gun, gun_end }; } }

        public static ModelPart[] mainRotorTemplate { get { return new ModelPart[] { rotor_main, blades_main, blur_main }; } }
        public static ModelPart[] tailRotorTemplate { get { return new ModelPart[] { rotor_tail, blades_tail, blur_tail }; } }

    }
}
