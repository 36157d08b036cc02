/*
 * Drives the visual and audio effects of a source-opening scene. It tints particle systems,
 * materials and lights by source and item rarity, shakes a Cinemachine camera, spawns ripple and
 * rarity effects under reward objects, and fades a background image while swapping cameras.
 * Zenject injects a SignalBus and a coroutine controller. Initialize subscribes to reward-appear
 * signals, which trigger the opening effect, and Dispose removes that subscription. Start sets the
 * baseline of sway noise, white shards, a dim light and a faded-in background. Most timed changes
 * are coroutines that lerp a value and push it through a callback every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using Cinemachine;
using CaldaNex.Interfaces;
using CaldaNex.View.Rewards;
using Zenject;
using UnityEngine;
using UnityEngine.UI;

public class SourceTable_VFXHelper: MonoBehaviour, IInitializable, IDisposable
{
    public SourceKey sourceKey;
    [Header("Source Openning Effects")]
    public GameObject[] sourceOpenningEffects;
    private GameObject currentOpenningEffect;

    [Header("Source Opening Effects")]
    public ParticleSystem ringEffect;
    public ParticleSystem glowEffect;
    public ParticleSystem shockWaveEffect;

    [Header("Source Main Colors")]
    public Color[] sourceColors;
    private Color currentColor;

    [Header("Source Point Light Colors")]
    public Color[] sourceLightColors;
    private Color currentLightColor;


    [Header("Source Ring Effect Gradients")]
    public Gradient[] sourceRingGradients;
    private Gradient currentRingGradient;

    [Header("Shard Container")]
    public ParticleSystem shardBuildEffectParticles;
    public Material shardContainerMaterial;

    [Header("Shard Item Rarity Colors")]
    public Color[] itemRarityColors;

    [Header("Drop Chance Rarity Colors")]
    public Color[] dropRarityColors;
    public int[] dropRarityEmmsion;

    [Header("Source Camera Shake")]
    public CinemachineVirtualCamera virtualCamera;

    [Header("ScreenShake Settings")]
    public NoiseSettings cameraSway;
    public NoiseSettings cameraShake;
    public bool shaking;

    /// <summary>
    /// Seconds elapsed in the current shake. Overlapping shakes share this one timer: each one
    /// resets it, and all of them advance it.
    /// </summary>
    public float shakeTimer;
    /// <summary>
    /// Indexed by item rarity when an object opens; each entry supplies the noise amplitude, the
    /// frequency and the duration.
    /// </summary>
    public ItemRarityShakeSettings[] itemRarityScreenShakeSettings;


    [Header("Item Rarity Sfx")]
    public AudioSource uiAudioSource;
    public AudioClip itemOpenned_Sfx;
    public AudioClip itemSpawned_Sfx;

    [Header("Item Rarity Trail Gradients")]
    public Gradient[] shardTrailGradients;

    [Header("UI Screen Ripple")]
    public GameObject rippleEffect;


    [Header("UI Drop Rarity Effect")]
    public GameObject rarityEffect;

    [Header("Source Light")]
    public Light tableSpotLight;
    private Color tableSpotLightColor;

    [Header("Scene Light")]
    public Light directionalLight;
    /// <summary>
    /// Targets for the one-second light lerps: low goes with the faded-in background, high with the
    /// faded-out one.
    /// </summary>
    [Range(0, 1)] public float directionalLight_LowIntensity;
    [Range(0, 1)] public float directionalLight_HighIntensity;

    [Header("Backgroud Fade Image")]
    public Image fadeImage;
    public float fadeInOutTime=0.5f;
    /// <summary>
    /// The fade image's alpha at initialisation; fade-in returns to it, and fade-out goes to 0.
    /// </summary>
    private float _fadeImageAlpha;

    [Header("Cameras")]
    public Camera mainCamera;
    public Camera cardCamera;

    [Header("Camera Layer Masks")]
    public LayerMask mainCamera_DefualtMask;
    public LayerMask mainCamera_CardMask;

    [Inject]
    private SignalBus _signalBus;

    [Inject]
    public ICoroutineController _coroutineController;

    //Delegate
    public delegate float LerpReturnedFloat(float value);
    public delegate void LerpReturnedVector(Vector3 value, Transform toScale);

    public enum SourceKey
    {
        Common,
        Unusual,
        Rare
    }

    /// <summary>
    /// Method injection assigns the same two fields that field injection also fills.
    /// </summary>
    [Inject]
    void Construct(SignalBus signalBus,ICoroutineController coroutineController)
    {
        _signalBus = signalBus;
        this._coroutineController = coroutineController;
    }
    /// <summary>
    /// Sets the scene baseline; Initialize only wires up the signal subscription.
    /// </summary>
    void Start()
    {
       
        InitVFXHelper();

    }

    public void Initialize()
    {
        // Every finished reward-appear animation runs ObjectOpeningEffect with the signal's rarity
        // roll and transform.
        _signalBus.Subscribe<RewardEntryAppearAnimationFinishedSignal>(OnRewardEntryAppearAnimationFinishedSignalReceived);
    }

    public void Dispose()
    {
        // TryUnsubscribe does not throw when no subscription exists, for example when Initialize
        // never ran.
        _signalBus.TryUnsubscribe<RewardEntryAppearAnimationFinishedSignal>(OnRewardEntryAppearAnimationFinishedSignalReceived);
    }

    public void InitVFXHelper()
    {
        shaking = false;

        // Sway replaces the noise profile only when one is already set; a camera with no profile
        // keeps none.
        if (virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile != null)
            virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = cameraSway;

        ResetShardContainer();
        SceneLight_LowIntensity();
        // BackgroundFadeIn lerps from the current alpha to this captured value, so at startup it
        // lerps to the same alpha, for example 0.6 to 0.6, and nothing visible changes.
        _fadeImageAlpha = fadeImage.color.a;
        BackgroundFadeIn();

        tableSpotLightColor = tableSpotLight.color;
    }

    public void ResetShardContainer()
    {
     
        // White is the neutral state for the particle start colour, the material colour and the
        // emission colour.
        Color shardColor = Color.white;

       
        ParticleSystem.MainModule shardsMainModule = shardBuildEffectParticles.main;
        shardsMainModule.startColor = shardColor;
        shardContainerMaterial.color = shardColor;
        shardContainerMaterial.SetColor("_EmissionColor", shardColor);
    }


    public void SetShardContainerColor(int maxItemRarity)
    {
        // Accepts 0 through Length - 1; for example, with 4 colours a rarity of 4 logs an error
        // and leaves the container unchanged.
        if (maxItemRarity > (itemRarityColors.Length - 1))
        {
            Debug.LogError($"Source table VFX helper -> maxItemRarity = {maxItemRarity} " +
                $"is greater than the itemRarityColors size = {itemRarityColors.Length}.");
            return;
        }
       

        ParticleSystem.MainModule shardsMainModule = shardBuildEffectParticles.main;
        shardsMainModule.startColor = itemRarityColors[maxItemRarity];
        shardContainerMaterial.color = itemRarityColors[maxItemRarity];

        shardContainerMaterial.SetColor("_EmissionColor", itemRarityColors[maxItemRarity]);
    }

    public void ChangeSourceColor(int sourceKeyIndex)
    {
        // An out-of-range index throws here, before any particle colour has changed.
        currentColor = sourceColors[sourceKeyIndex];
        currentOpenningEffect = sourceOpenningEffects[sourceKeyIndex];         
        currentLightColor = sourceLightColors[sourceKeyIndex];         
        currentRingGradient = sourceRingGradients[sourceKeyIndex];

        ParticleSystem.ColorOverLifetimeModule ringParticleColor = ringEffect.colorOverLifetime;
        // The ring, glow and shock-wave systems all receive the same gradient.
        ringParticleColor.color = currentRingGradient;

        ParticleSystem.ColorOverLifetimeModule glowParticleColor = glowEffect.colorOverLifetime;
        glowParticleColor.color = currentRingGradient;

        ParticleSystem.ColorOverLifetimeModule shockWaveParticleColor = shockWaveEffect.colorOverLifetime;
        shockWaveParticleColor.color = currentRingGradient;
    }

    public void ToggleOpenningEffect()
    {
        // ChangeSourceColor must have run first to choose the effect. Because the check uses
        // activeInHierarchy, an effect under an inactive parent is set active rather than toggled
        // off.
        currentOpenningEffect.SetActive(!currentOpenningEffect.activeInHierarchy);
    }

    public void HandleTrailEffectRarity(int itemRarity, TrailRenderer trailRenderer)
    {
        // itemRarity indexes shardTrailGradients directly, and each spawned trail plays the spawn
        // sound at half volume.
        trailRenderer.colorGradient = shardTrailGradients[itemRarity];
        uiAudioSource.PlayOneShot(itemSpawned_Sfx, 0.5f);
    }

    public void ObjectOpeningEffect(int itemRarity, Transform objectTransform)
    {
      
        // The ripple copy is parented under the object's first child, keeping its world position,
        // and is lifted 25 units in world Y, then destroyed after two seconds.
        GameObject go = Instantiate(rippleEffect, objectTransform.position, objectTransform.rotation);
        go.transform.SetParent(objectTransform.GetChild(0));

        Vector3 offset = new Vector3(0, 25, 0);
        go.transform.position += offset;

        Destroy(go, 2f);
        // The random pitch stays on the shared UI audio source, so it also applies to later
        // one-shots such as the trail spawn sound.
        uiAudioSource.pitch = UnityEngine.Random.Range(0.8f, 1.1f);
        uiAudioSource.PlayOneShot(itemOpenned_Sfx, 1f);

         // Each opening starts a new Shake without stopping any running one; the latest shake's
         // gains hold until the first shake to finish restores sway.
         StartCoroutine(Shake(virtualCamera, itemRarityScreenShakeSettings[itemRarity]));


       
    }


    public void DropRarityEffect(int dropRarity, Transform objectTransform)
    {
       // Only drop rarity 2 and above gets an effect. For example, rarity 3 uses
       // dropRarityColors[2] for every particle system and dropRarityEmmsion[2] for the first one.
       if(dropRarity > 1)
       { 
            GameObject vfx = Instantiate(rarityEffect, objectTransform.position, rarityEffect.transform.rotation);
            ParticleSystem[] particleSystems = vfx.GetComponentsInChildren<ParticleSystem>();

            vfx.transform.SetParent(objectTransform.GetChild(0));

            for (int i = 0; i < particleSystems.Length; i++)
            {
                ParticleSystem.EmissionModule pSystemEmissionModule = particleSystems[i].emission;
                ParticleSystem.MainModule pSystemMainModule = particleSystems[i].main;

                pSystemMainModule.startColor = dropRarityColors[dropRarity-1];

                // Only the first system in GetComponentsInChildren order gets the rarity emission
                // rate; the others keep their prefab rates.
                if(i==0)
                    pSystemEmissionModule.rateOverTime = dropRarityEmmsion[dropRarity-1];

                pSystemEmissionModule.enabled=true;
            }

            // The local position is reset after parenting so the effect sits 25 units above the
            // first child's origin. Sibling index 3 places it among that parent's children, which
            // sets its UI draw order.
            vfx.transform.localPosition = Vector3.zero;
            Vector3 offset = new Vector3(0, 25, 0);
            vfx.transform.localPosition += offset;
            vfx.transform.SetSiblingIndex(3);
        }
    }
    /// <summary>
    /// Applies shake noise with the rarity's gains, holds it until shakeTimer passes the duration,
    /// then restores sway with gains of 1.
    /// </summary>
    private IEnumerator Shake(CinemachineVirtualCamera vCamera, ItemRarityShakeSettings settings)
    {
        shakeTimer = 0f;
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = cameraShake;
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = settings.amplitudeGain;
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_FrequencyGain = settings.frequencyGain;

        shaking = true;
        while (shakeTimer <= settings.shakeDuration)
        {
            shakeTimer += Time.deltaTime;
            // Yields once per frame, so a 0.5-second duration at 60 fps lasts about 30 frames.
            yield return new WaitForEndOfFrame();
        }

        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile = cameraSway;
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain =1f;
        virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_FrequencyGain = 1f;

        shaking = false;
        shakeTimer = 0f;


    }

    void OnRewardEntryAppearAnimationFinishedSignalReceived(RewardEntryAppearAnimationFinishedSignal signal)
    {
        ObjectOpeningEffect(signal.RarityRoll, signal.Transform);
    }


    /// <summary>
    /// The return value only satisfies LerpReturnedFloat; PresiceLerp ignores it.
    /// </summary>
    public float SetFadeObjectAlpha(float value)
    {
        Color tmpColor = fadeImage.color;
        tmpColor.a = value;
        fadeImage.color = tmpColor;

        return 0;
    }

    /// <summary>
    /// Turns the card camera on, sets the default culling mask, dims the light over one second, and
    /// lerps the image alpha back to its initial value over fadeInOutTime.
    /// </summary>
    public void BackgroundFadeIn()
    {
        EnableCardCamera();
        mainCamera.cullingMask = mainCamera_DefualtMask;
        SceneLight_LowIntensity();
        StartCoroutine(PresiceLerp(fadeImage.color.a, _fadeImageAlpha, fadeInOutTime, SetFadeObjectAlpha));
    }

    public void EnableCardCamera()
    {
        cardCamera.gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirrors BackgroundFadeIn: card camera off, card mask, bright light, and alpha lerped to 0.
    /// </summary>
    public void BackgroundFadeOut()
    {
        cardCamera.gameObject.SetActive(false);
        mainCamera.cullingMask = mainCamera_CardMask;
        SceneLight_HighIntensity();
        StartCoroutine(PresiceLerp(fadeImage.color.a, 0f, fadeInOutTime, SetFadeObjectAlpha));
    }

    private IEnumerator LightColorLerp(Color colorFrom, Color colorTo, Single duration)
    {
        float time = 0;
        while (time < duration)
        {
            Color returnColor= Color.Lerp(colorFrom, colorTo, time / duration);
            tableSpotLight.color = returnColor;
            yield return null;
            time += Time.deltaTime;
        }
    }

    public void SceneLight_LowIntensity()
    {
       // The lerp starts from the light's intensity at the moment of the call and lasts one
       // second.
       StartCoroutine(PresiceLerp(directionalLight.intensity, directionalLight_LowIntensity, 1, SetDirectionalLightInsensity));
    }

    public void SceneLight_HighIntensity()
    {
        StartCoroutine(PresiceLerp(directionalLight.intensity, directionalLight_HighIntensity, 1, SetDirectionalLightInsensity));
    }

    public float SetDirectionalLightInsensity(float value)
    {
        directionalLight.intensity = value;
        return 0;
       
    }

    /// <summary>
    /// Time advances after each yield, so the first write is exactly startingValue, and endValue is
    /// written once the loop ends. A duration of zero or less skips the loop and writes endValue at
    /// once. For example, 0 to 1 over 0.5 seconds writes 0.5 at time 0.25.
    /// </summary>
    public IEnumerator PresiceLerp(float startingValue, float endValue, float duration, LerpReturnedFloat valueCallback = null)
    {
        float time = 0;
        float returnValue;                  
        while (time < duration)
        {
                       
            returnValue = Mathf.Lerp(startingValue, endValue, time / duration);
            if (valueCallback != null)
                valueCallback(returnValue);
            yield return null;
            time += Time.deltaTime;
        }

        returnValue = endValue;
        if (valueCallback != null)
            valueCallback(returnValue);
    }

    public void SetScale(Vector3 value, Transform toScale)
    {
        // Logs every step, so a one-second scale writes one log line per frame.
        Debug.Log("SetScale:" + toScale.gameObject.name + "-" + value);
        toScale.localScale = value;
    }

    /// <summary>
    /// Works like PresiceLerp for Vector3 and passes the target transform along, so one callback
    /// can scale any object.
    /// </summary>
    public IEnumerator VectorLerp(Transform toScale, Vector3 startingValue, Vector3 endValue, float duration, LerpReturnedVector valueCallback = null)
    {
        float time = 0;
        Vector3 returnValue;
        while (time < duration)
        {

            returnValue = Vector3.Lerp(startingValue, endValue, time / duration);
            if (valueCallback != null)
                valueCallback(returnValue, toScale);
            yield return null;
            time += Time.deltaTime;
        }

        returnValue = endValue;
        if (valueCallback != null)
            valueCallback(returnValue, toScale);

    }

    public void ScaleGrabbedCard(Transform cardHolder, Vector3 scaleTo)
    {
        // Scales from the holder's current localScale to scaleTo over one second.
        StartCoroutine(VectorLerp(cardHolder, cardHolder.localScale, scaleTo, 1, SetScale));
    }

    private void OnDestroy()
    {
        // A directly assigned material keeps its changes after this object is gone, so its colours
        // are returned to white before the coroutines stop.
        ResetShardContainer();
        StopAllCoroutines();
    }

    public void ResetSourceEffects()
    {
        // Deactivates every opening effect, whichever source last toggled one on.
        for (int i = 0; i < sourceOpenningEffects.Length; i++)
        {
            sourceOpenningEffects[i].SetActive(false);
        }
    }
}
