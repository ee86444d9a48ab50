/*
 * Runs an illumination flare cluster: it spawns count pooled rounds around itself at intervals
 * with sounds, and drives a point light whose intensity follows the share of rounds still active
 * and a blend of two flicker signals. FlickerSequence fades the light and a radius line in over
 * 15% of duration, flickers through the middle, unregisters from IlluminationManager and fades
 * out. Update keeps the object at 85% of initHeight and returns it to the pool after twice
 * duration.
 */
using UnityEngine;
using System.Collections.Generic;
using meldefen.Regiments.Audio;
using System.Collections;
using meldefen.Math3d;
using meldefen.Fadeables;

namespace meldefen.Regiments.GFX
{
  public class IllumClusterController : MonoBehaviour
  {
    public Light light;
    public GameObject roundPrefab;
    private List<IllumRoundController> rounds;
    public List<SoundParameters> incomingSounds;
    public List<SoundParameters> burstSounds;

    [Space(5)]
    public LineRenderer lightRadiusLine;
    public LineFader lineFader;

    public float spread = 100f;
    public int count = 9;
    public float intensityMult = 2f;
    public float lightRadius = 1000f;
    public float duration = 60f;
    public float initHeight = 250f;
    public float endHeight = 150f;

    public float lfFlickerFreqDiv = 4f;
    public FloatRange lfFlickerRange = new FloatRange(0.5f, 1.5f);
    public FloatRange hfFlickerPeriod = new FloatRange(0.5f, 1.5f);
    public FloatRange hfFlickerRange = new FloatRange(0.7f, 1.3f);

    private float elapsedTime;
    private float freqOffset;

    private float hfTarget = 0f;
    private float lfTarget = 0f;

    private void Awake()
    {
      rounds = new List<IllumRoundController>();
    }

    private void OnEnable()
    {
      rounds.Clear();
      elapsedTime = 0f;
      // Random.Range with int arguments gives a whole-number phase from 0 to 179, so separate
      // clusters' low-frequency flicker drifts out of step.
      freqOffset = Random.Range(0, 180);

      StartCoroutine(FlickerSequence());
      StartCoroutine(Spawn());

      IlluminationManager.active.Register(this);
      SetupLine();
    }

    private void SetupLine()
    {
      lightRadiusLine.transform.position = transform.position.GetAlignedPosition(false);
      lightRadiusLine.positionCount = 120;
      lightRadiusLine.SetPositions(Construct.MakeCircleXZ(Vector3.zero, lightRadius * IlluminationManager.lightRadiusFrac, 120).ToArray());
      lightRadiusLine.loop = true;

      // The radius line starts switched off; FlickerSequence fades it in.
      lineFader.ForceSwitch(toActive:false);
    }

    private void Update()
    {
      lightRadiusLine.transform.position = transform.position.GetAlignedPosition(false);

      int numActive = 0;
      for (int ii = 0; ii < rounds.Count; ii++)
      {
        if (rounds[ii].isNotNull() && rounds[ii].gameObject.activeInHierarchy) { numActive++; }
      }
      // Example: count 9 with 6 rounds active gives 0.667; with both flicker targets at 1 and
      // intensityMult 2 the target is 1.33, which the Lerp by 4 times deltaTime approaches over
      // several frames rather than at once.
      float roundLight = (float)numActive / (float)count;
      elapsedTime += Time.deltaTime;

      var intenTarget = (hfTarget + lfTarget) / 2f;
      light.intensity = Mathf.Lerp(light.intensity, intenTarget * intensityMult * roundLight, 4f * Time.deltaTime);
      light.range = lightRadius;
      light.shadows = SettingsManager.active.videoSettings.ShadowQuality >= 2 ? LightShadows.None : LightShadows.Hard;
      transform.position = transform.position.CopySetY(initHeight * 0.85f);

      // With the default duration of 60 the object goes back to the pool after 120 seconds.
      if (elapsedTime > duration * 2f) { PoolsManager.ReleaseInstance(this.gameObject); }
    }

    private IEnumerator Spawn()
    {
      for (int ii = 0; ii < count; ii++)
      {
        // Spawn height falls from initHeight toward endHeight as time passes, e.g. 200 at 30 of 60
        // seconds with defaults; each round gets the remaining time so all rounds end near
        // duration.
        var y = Mathf.Lerp(initHeight, endHeight, elapsedTime / duration);
        var pos = this.transform.position.CopySetY(y).RandomizeCircular(spread);
        SoundEffectsManager.active.PlaySound(incomingSounds.GetRandom(), pos);
        yield return new WaitForSeconds(0.3f);
        SoundEffectsManager.active.PlaySound(burstSounds.GetRandom(), pos);
        var roundObj = PoolsManager.Instantiate(roundPrefab, this.transform);
        roundObj.transform.position = pos;
        var round = roundObj.GetComponent<IllumRoundController>();
        round.Init(duration - elapsedTime);
        rounds.Add(round);

        yield return new WaitForSeconds(Random.Range(0.6f, 2f));
      }
    }

    private IEnumerator FlickerSequence()
    {
      float elapsedT = 0f;
      // With the default duration fadeTime is 9 s, giving 9 s fade in, 42 s of flicker and 9 s
      // fade out.
      float fadeTime = duration * 0.15f;

      yield return null; //need to wait a frame for pool to be created to as the lightnup window is lost if this happens on the first frame after pool creation, apparently

      lineFader.FadeIn(fadeTime);
      hfTarget = 1f;
      lfTarget = 1f;
      while (elapsedT < fadeTime)
      {
        elapsedT += Time.deltaTime;
        yield return null;
      }

      var hfflicker = StartCoroutine(HFFlicker());
      var lfflicker = StartCoroutine(LFFlicker());

      elapsedT = 0f;
      while (elapsedT < duration - 2f * fadeTime)
      {
        elapsedT += Time.deltaTime;

        yield return null;
      }

      StopCoroutine(hfflicker);
      StopCoroutine(lfflicker);

      IlluminationManager.active.Unregister(this);

      // The line fades out over half the fade time while both light targets drop to zero, the Lerp
      // in Update easing the light down.
      lineFader.FadeOut(fadeTime / 2f);
      hfTarget = 0f;
      lfTarget = 0f;
      elapsedT = 0f;
      while (elapsedT < fadeTime)
      {
        elapsedT += Time.deltaTime;
        yield return null;
      }
    }

    //HF goes on and off
    private IEnumerator HFFlicker()
    {
      while (true)
      {
        hfTarget = hfFlickerRange.randomValue;
        yield return new WaitForSeconds(hfFlickerPeriod.randomValue);
      }
    }

    //LF wavers and drifts
    private IEnumerator LFFlicker()
    {
      while (true)
      {
        // Maps the sine from -1..1 to 0..1 and then across lfFlickerRange, e.g. sine 0 gives 0.5,
        // the midpoint 1.0 of the default range; with lfFlickerFreqDiv 4 one wave takes about 25
        // seconds.
        lfTarget = lfFlickerRange.Lerp(Mathf.Sin(((elapsedTime)/lfFlickerFreqDiv) + freqOffset) * 0.5f + 0.5f);
        yield return null;
      }
    }
  }
}
