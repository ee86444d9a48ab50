/*
 * Builds the shared static animation sets and clip hashes that soldier code reads, then checks
 * that the named clips exist in the assigned GPU skinning animation, throwing on the first one
 * missing. Each set bundles an idle clip with four movement clips; the single-clip fields hold
 * hashes made by BoidAnimSet.StringToHash. Because the fields are static, every AnimSets instance
 * that wakes overwrites them, and they are null or zero until one Awake has run.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.AI;

namespace meldefen.Regiments.Dismounts
{
  /// <summary>
  /// Component that serialize the animations for soldiers.
  /// This script validates if the specified animations will be available at game.
  /// </summary>
  public class AnimSets : GlobalBehaviour
  {

    /// <summary>
    /// Source of the clip list that Validate searches by name.
    /// </summary>
    public GPUSkinningAnimation gpuAnims;

    

    /// <summary>
    /// Static sets shared by all soldiers; readers get null if they run before this component's
    /// Awake.
    /// </summary>
    public static BoidAnimSet animSet_Stand_AtEase;
    public static BoidAnimSet animSet_Stand;
    public static BoidAnimSet animSet_Crouch;
    public static BoidAnimSet animSet_Crouch_AtEase;
    public static BoidAnimSet animSet_Crouch_Engineer;
    public static BoidAnimSet animSet_StandAim;
    public static BoidAnimSet animSet_CrouchAim;
    public static BoidAnimSet animSet_CrouchAim_Low;
    public static BoidAnimSet animSet_StandMAWAim;
    public static BoidAnimSet animSet_StandLAWAim;
    public static BoidAnimSet animSet_HWAGL;
    public static BoidAnimSet animSet_HWATGM;
    public static BoidAnimSet animSet_Death;

    /// <summary>
    /// Hashes of single clip names, computed once in Awake so callers do not hash strings at each
    /// use.
    /// </summary>
    public static int anim_gunner_MG;
    public static int anim_gunner_MG_grips;
    public static int anim_mortar_a;
    public static int anim_mortar_b;
    public static int anim_driver;
    public static int anim_driver_helo;
    public static int anim_lowcrouch_engineering;
    public static int anim_lowcrouch_Aim;
    public static int anim_Stand_to_Crouch;
    public static int anim_Crouch_to_Stand;
    public static int anim_mount;
    public static int anim_dismount;

    protected override void Awake()
    {
      base.Awake();
      animSet_Stand_AtEase =
        new BoidAnimSet("stand_atease_rifle", "stand_run_rifle_F", "stand_run_rifle_B", "stand_run_rifle_L", "stand_run_rifle_R");
      animSet_Crouch_AtEase =
        new BoidAnimSet("stand_atease_rifle", "crouch_run_rifle_F", "crouch_run_rifle_B", "crouch_run_rifle_L", "crouch_run_rifle_R");
      animSet_Stand =
        new BoidAnimSet("stand_idle_rifle", "stand_run_rifle_F", "stand_run_rifle_B", "stand_run_rifle_L", "stand_run_rifle_R");
      animSet_Crouch =
        new BoidAnimSet("crouch_idle_rifle", "crouch_run_rifle_F", "crouch_run_rifle_B", "crouch_run_rifle_L", "crouch_run_rifle_R");
      animSet_StandAim =
        new BoidAnimSet("stand_idle_rifle_aim", "stand_run_rifle_aim_F", "stand_run_rifle_aim_B", "stand_run_rifle_aim_L", "stand_run_rifle_aim_R");
      animSet_CrouchAim =
        new BoidAnimSet("crouch_idle_rifle_aim", "crouch_run_aim_rifle_F", "crouch_run_aim_rifle_B", "crouch_run_aim_rifle_L", "crouch_run_aim_rifle_R");
      animSet_CrouchAim_Low =
        new BoidAnimSet("lowcrouch_rifle_aim", "crouch_run_aim_rifle_F", "crouch_run_aim_rifle_B", "crouch_run_aim_rifle_L", "crouch_run_aim_rifle_R");
      animSet_Crouch_Engineer =
        new BoidAnimSet("lowcrouch_engineering", "crouch_run_rifle_F", "crouch_run_rifle_B", "crouch_run_rifle_L", "crouch_run_rifle_R");
      animSet_StandMAWAim =
        new BoidAnimSet("stand_idle_rpg7_aim", "stand_run_rpg7_aim_F", "stand_run_rpg7_aim_B", "stand_run_rpg7_aim_L", "stand_run_rpg7_aim_R");
      animSet_StandLAWAim =
        new BoidAnimSet("stand_idle_m72_aim", "stand_run_m72_aim_F", "stand_run_m72_aim_B", "stand_run_m72_aim_L", "stand_run_m72_aim_R");
      // The same crouch idle clip fills the first three slots, so only the last two slots get
      // walking clips.
      animSet_HWAGL = new BoidAnimSet(
        "crouch_idle_ags17", "crouch_idle_ags17", "crouch_idle_ags17", "crouch_walk_ags17_L", "crouch_walk_ags17_R");
      animSet_HWATGM = new BoidAnimSet(
        "crouch_idle_spg9_A", "crouch_idle_spg9_A", "crouch_idle_spg9_A", "crouch_walk_spg9_A_L", "crouch_walk_spg9_A_R");

      // The forward death clip fills both the first and second slots, as no separate idle death
      // clip is used.
      animSet_Death =
        new BoidAnimSet("stand_death_rifle_F", "stand_death_rifle_F", "stand_death_rifle_B", "stand_death_rifle_L", "stand_death_rifle_R");

      anim_gunner_MG = BoidAnimSet.StringToHash("gunner_m113");
      anim_gunner_MG_grips = BoidAnimSet.StringToHash("gunner_50cal");
      anim_mortar_a = BoidAnimSet.StringToHash("mortar_m113_A");
      anim_mortar_b = BoidAnimSet.StringToHash("mortar_m113_B");
      anim_driver = BoidAnimSet.StringToHash("driving_m939");
      anim_driver_helo = BoidAnimSet.StringToHash("driving_mi24");
      // Hashes the same clip name that serves as the idle clip of the engineer crouch set.
      anim_lowcrouch_engineering = BoidAnimSet.StringToHash("lowcrouch_engineering");
      anim_lowcrouch_Aim = BoidAnimSet.StringToHash("lowcrouch_rifle_aim");
      anim_Stand_to_Crouch = BoidAnimSet.StringToHash("transition_stand2crouch");
      anim_Crouch_to_Stand = BoidAnimSet.StringToHash("transition_crouch2stand");
      anim_mount = BoidAnimSet.StringToHash("soldier_enter");
      anim_dismount = BoidAnimSet.StringToHash("soldier_exit");

      // Runs after every field is assigned, so a failed check throws out of Awake with the statics
      // already set.
      Validate();
    }

    private void Validate()
    {
      // Copied into a List so ValidateAnim can use List.Exists.
      var allClips = gpuAnims.clips.ToList();
      // Checks the sets listed here; the crouch at-ease, low crouch aim and engineer crouch sets
      // are not passed in.
      ValidateSet(animSet_Stand_AtEase, allClips);
      ValidateSet(animSet_Stand, allClips);
      ValidateSet(animSet_Crouch, allClips);
      ValidateSet(animSet_StandAim, allClips);
      ValidateSet(animSet_CrouchAim, allClips);
      ValidateSet(animSet_StandMAWAim, allClips);
      ValidateSet(animSet_StandLAWAim, allClips);
      ValidateSet(animSet_HWAGL, allClips);
      ValidateSet(animSet_HWATGM, allClips);
      ValidateSet(animSet_Death, allClips);

      // The mount and dismount clip names are not among the names checked here.
      ValidateAnim("gunner_m113", allClips);
      ValidateAnim("gunner_50cal", allClips);
      ValidateAnim("mortar_m113_A", allClips);
      ValidateAnim("mortar_m113_B", allClips);
      ValidateAnim("driving_m939", allClips);
      ValidateAnim("driving_mi24", allClips);
      ValidateAnim("lowcrouch_engineering", allClips);
      ValidateAnim("lowcrouch_rifle_aim", allClips);
      ValidateAnim("transition_stand2crouch", allClips);
      ValidateAnim("transition_crouch2stand", allClips);
    }

    private void ValidateSet(BoidAnimSet animSet, List<GPUSkinningClip> clips)
    {
      // All five slots of a set are checked, including duplicates such as a clip reused for idle
      // and movement.
      ValidateAnim(animSet.idle, clips);
      ValidateAnim(animSet.fwd, clips);
      ValidateAnim(animSet.back, clips);
      ValidateAnim(animSet.right, clips);
      ValidateAnim(animSet.left, clips);
    }

    private void ValidateAnim(string animName, List<GPUSkinningClip> clips)
    {
      // Match is by exact, case-sensitive clip name.
      var found = clips.Exists(c => c.name == animName);
      if (!found)
        throw new UnityException("Clip " + animName + " not found");
    }
  }
}
