/*
 * Plays GPU-skinned animation clips for one soldier model. Play selects a clip by hash, Update
 * advances time while playing and while any assigned draw controller is drawing, and each update
 * pushes the current frame index to the material property updater and poses exposed-bone joint
 * transforms from that frame's matrices. Init must run before Play, since it stores the model,
 * animation and updater and builds the joint list. Looping clips start at a random phase offset so
 * soldiers on the same clip do not move in step.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.AI;

namespace meldefen.Regiments.Dismounts
{
  public class BoidAnimator : MonoBehaviour
  {
    [SerializeField, HideInInspector] private GameObject model;
    [SerializeField, HideInInspector] private GPUSkinningAnimation anim;
    [SerializeField, HideInInspector] private List<GPUSkinningPlayerJoint> Joints;
    [SerializeField, HideInInspector] private BoidMPIUpdater mpiUpdater;
    [SerializeField, HideInInspector] private BoidDrawController drawController;
    /// <summary>
    /// Cached flag so Update need not compare drawController with null every frame.
    /// </summary>
    [SerializeField, HideInInspector] private bool hasDrawController;
    public bool IsPlaying;
    private float time;
    private float timeDiff;
    private GPUSkinningClip playingClip;
    public bool allowMatUpdates = true;

    #region Init & settings

    public void Init(GameObject model, GPUSkinningAnimation anim, BoidMPIUpdater mpiUpdater)
    {
      this.model = model;
      this.anim = anim;
      this.mpiUpdater = mpiUpdater;
      hasDrawController = false;
      ConstructJoints();
    }

    public void SetDrawController(BoidDrawController drawController)
    {
      this.drawController = drawController;
      hasDrawController = true;
    }

    public void ClearDrawController()
    {
      this.drawController = null;
      this.hasDrawController = false;
    }

    #endregion

    #region Play and Stop Methods

    public void Play(string clipName, float time = 0)
    {
      // Hashes with string.GetHashCode, so this only finds clips whose stored hash was made the
      // same way.
      Play(clipName.GetHashCode(), time);
    }

    public void Play(int clipHash, float time = 0)
    {
      var clips = anim.clips;
      foreach (var c in clips)
      {
        if (c.hash == clipHash)
        {
          // Restarts when the clip differs (including when none is playing), when the current clip
          // plays once, or when playback is stopped; the same looping clip already playing is left
          // alone so its time is kept.
          if (playingClip != c || (playingClip != null && playingClip.wrapMode == GPUSkinningWrapMode.Once ||
                                   playingClip != null && !IsPlaying))
          {
            SetNewPlayingClip(c, time);
          }

          return;
        }
      }

      // Reached only when no clip in the animation has the requested hash.
      throw new ArgumentException("Clip Hash " + clipHash.ToString() + " not found");
    }

    private void SetNewPlayingClip(GPUSkinningClip clip, float time = 0)
    {
      IsPlaying = true;
      this.playingClip = clip;
      this.time = time;
      // Random phase offset; GetFrameIndex adds it only for looping clips.
      timeDiff = UnityEngine.Random.Range(0f, playingClip.length);
      UpdateMaterial();
    }

    public void Stop()
    {
      IsPlaying = false;
    }

    public void Resume()
    {
      if (playingClip != null) IsPlaying = true;
    }

    #endregion

    private void Update()
    {
      if (!IsPlaying || playingClip == null) return;
      // With a draw controller, time freezes while the model is not drawn, so the animation
      // resumes where it paused.
      if (hasDrawController && !drawController.isDrawing) return;
    
      time += Time.deltaTime;
      if (playingClip.wrapMode == GPUSkinningWrapMode.Loop)
      {
        // Example: length 2 s, time 2.1 becomes 0.1.
        time %= playingClip.length;
      }
      else
      {
        // Non-looping clips hold at their end once time reaches the clip length.
        time = Mathf.Clamp(time, 0, playingClip.length);
      }

      // With material updates off, time still advances but no frame data or joint poses are
      // pushed.
      if (allowMatUpdates) UpdateMaterial();
    }

    private void UpdateMaterial()
    {
      int frameIndex = GetFrameIndex();
      GPUSkinningFrame frame = playingClip.frames[frameIndex];
      UpdateJoints(frame);
      mpiUpdater.SetFrameData(frameIndex, playingClip.pixelSegmentation);
    }

    private int GetFrameIndex()
    {
      // Example: looping, length 1 s, 30 fps, time 0.5 and offset 0.7 give 1.2, so index (int)36 %
      // 30 = 6.
      float time = this.time + (playingClip.wrapMode == GPUSkinningWrapMode.Loop ? timeDiff : 0);
      // Exact equality is met when a clamped non-looping clip sits at its end; there the last
      // frame is returned instead of wrapping to frame 0.
      if (playingClip.length == time)
      {
        return GetTheLastFrameIndex_WrapMode_Once(playingClip);
      }
      else
      {
        return GetFrameIndex_WrapMode_Loop(playingClip, time);
      }
    }

    private int GetTheLastFrameIndex_WrapMode_Once(GPUSkinningClip clip)
    {
      // Example: length 1 s at 30 fps gives frame 29.
      return (int)(clip.length * clip.fps) - 1;
    }

    private int GetFrameIndex_WrapMode_Loop(GPUSkinningClip clip, float time)
    {
      // The modulo keeps the index below the clip's frame count, also when the phase offset pushes
      // time past the length.
      return (int)(time * clip.fps) % (int)(clip.length * clip.fps);
    }

    private void UpdateJoints(GPUSkinningFrame frame)
    {
      if (Joints == null) return;

      var bones = anim.bones;
      for (int jointCount = Joints.Count, j = 0; j < jointCount; j++)
      {
        GPUSkinningPlayerJoint joint = Joints[j];
        // In play mode the joint's Transform property is used; in edit mode the component's own
        // transform.
        Transform t = Application.isPlaying ? joint.Transform : joint.transform;
        if (t != null)
        {
          // Bone matrix times inverse bind pose gives the joint's pose; position is the
          // transformed origin, and rotation only aligns the x axis, so spin about that axis is
          // not applied.
          Matrix4x4 mat = frame.matrices[joint.BoneIndex] * bones[joint.BoneIndex].BindposeInv;
          t.localPosition = mat.MultiplyPoint(Vector3.zero);
          Vector3 forward = mat.MultiplyVector(Vector3.right);
          Quaternion rotation = Quaternion.FromToRotation(Vector3.right, forward);
          t.localRotation = rotation;
        }
        else
        {
          // 1. GPUSkinningPlayerJoint (or its children) has been deleted not through "Delete Joint" button.
          // 2. Parent model has been deleted.
          // 3. GPUSkinningPlayerJoint has not been initialized yet. Skip in this case.
          Joints.RemoveAt(j);
          // Stepping back after RemoveAt keeps the loop on the element that moved into this slot.
          j--;
          jointCount--;
        }
      }
    }

    private void ConstructJoints()
    {
      // Runs only while the serialized joint list is null; once built, later Init calls reuse it.
      if (Joints == null)
      {
        // This local array shadows the field: the local holds joints found in the model, the field
        // collects the ones kept.
        GPUSkinningPlayerJoint[] Joints = model.GetComponentsInChildren<GPUSkinningPlayerJoint>();
        var bones = anim.bones;
        for (int i = 0, iLen = bones == null ? 0 : bones.Length; i < iLen; i++)
        {
          var bone = bones[i];
          if (bone.isExposed)
          {
            if (this.Joints == null) this.Joints = new List<GPUSkinningPlayerJoint>();

            bool isFound = false;
            if (Joints != null)
              for (int ii = 0; ii < Joints.Length; ii++)
              {
                // Matched by bone guid; a joint whose stored index is stale is re-initialized and
                // the scenes are marked dirty.
                if (Joints[ii] != null && Joints[ii].BoneGUID == bone.guid)
                {
                  if (Joints[ii].BoneIndex != i)
                  {
                    Joints[ii].Init(i, bone.guid);
                    GPUSkinningUtil.MarkAllScenesDirty();
                  }

                  this.Joints.Add(Joints[ii]);
                  // Claimed entries are nulled, so the entries left afterwards belong to no
                  // exposed bone and are deleted below.
                  Joints[ii] = null;
                  isFound = true;
                  break;
                }
              }

            if (isFound == false)
            {
              // An exposed bone with no existing joint gets a new child object at the model
              // origin.
              var newb = new GameObject(bone.name);
              newb.transform.parent = model.transform;
              newb.transform.localPosition = Vector3.zero;
              newb.transform.localScale = Vector3.one;
              var joint = newb.AddComponent<GPUSkinningPlayerJoint>();
              this.Joints.Add(joint);
              joint.Init(i, bone.guid);
              GPUSkinningUtil.MarkAllScenesDirty();
            }
          }
        }

        DeleteInvalidJoints(Joints);
      }
    }

    /// <summary>
    /// Delete Invalid Joints (left in prefab)
    /// </summary>
    private void DeleteInvalidJoints(GPUSkinningPlayerJoint[] Joints)
    {
      for (int j = 0; j < Joints.Length; j++)
      {
        if (Joints[j] == null) continue;

        // Iterates in reverse because reparenting removes each child from this list; children are
        // moved to the model so they survive the deletion.
        for (int i = Joints[j].transform.childCount - 1; i >= 0; i--)
        {
          Transform child = Joints[j].transform.GetChild(i);
          child.parent = model.transform;
          child.localPosition = Vector3.zero;
        }

        // DestroyImmediate removes the joint at once, which also works outside play mode.
        DestroyImmediate(Joints[j].transform.gameObject);
        GPUSkinningUtil.MarkAllScenesDirty();
      }
    }
  }
}
