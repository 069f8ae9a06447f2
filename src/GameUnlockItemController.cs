/*
 * Plays a rewarded video and, on success, spawns a particle unlock effect under this object for
 * two seconds. ShowRewardAdsUnlockItem passes the video result to the optional callback whether or
 * not it succeeded, after starting the effect when it did. ShowUnlockEffect first stops and
 * destroys one existing particle system under this object, so effects do not pile up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;

public class GameUnlockItemController : MonoBehaviour {

    public GameObject unlockEffectObjectPrefab;

    #region MonoBehaviour Events
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    #endregion

    #region Actions
    public IEnumerator ShowRewardAdsUnlockItem(System.Action<bool> pAction = null)
    {
        // The effect runs as its own coroutine, so pAction gets the result without waiting through
        // the two seconds the effect plays.
        yield return StartCoroutine(TallenorAdRewardController.SharedController.PlayRewardVideo((bool pResult) =>
        {
            if(pResult)
            {
                StartCoroutine(ShowUnlockEffect());
            }

            if(pAction != null)
            {
                pAction(pResult);
            }
        }));
    }

    public IEnumerator ShowUnlockEffect()
    {
        // Check
        if (unlockEffectObjectPrefab == null)
        {
            Debug.LogWarning("GameUnlockStyleItemController->DressShowUnlockEffect: dress unlock effect prefab is null, will not show any effect.");
            yield break;
        }

        // Remove old unlock effects
        ParticleSystem oldEffects = this.gameObject.GetComponentInChildren<ParticleSystem>();
        if (oldEffects != null)
        {
            oldEffects.Stop();
            if (oldEffects.GetComponent<AudioSource>() != null)
            {
                oldEffects.GetComponent<AudioSource>().Stop();
            }

            Destroy(oldEffects.gameObject);
        }

        // Spawn dress unlock effect
        GameObject effectObj = Instantiate(unlockEffectObjectPrefab);
        if (effectObj != null)
        {
            effectObj.transform.parent = this.transform;
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localRotation = Quaternion.identity;
            effectObj.transform.localScale = Vector3.one;
        }

        // Get self unlock effect object
        ParticleSystem unlockEffect = effectObj.GetComponentInChildren<ParticleSystem>();
        if (unlockEffect == null)
        {
            Debug.LogWarning("GameUnlockStyleItemController->DressShowUnlockEffect: unlock effect object not be set, will not show any effect.");
            yield break;
        }

        // Play unlock sound
        if (GameMainController.SharedController.MusicIsOn && unlockEffect.GetComponent<AudioSource>() != null)
        {
            unlockEffect.GetComponent<AudioSource>().Play();
        }

        // Show unlock effect
        unlockEffect.Play();
        // The effect plays for a fixed two seconds, then it and its sound are stopped and its
        // object is destroyed.
        yield return new WaitForSeconds(2.0f);
        unlockEffect.Stop();

        if (unlockEffect.GetComponent<AudioSource>() != null)
        {
            unlockEffect.GetComponent<AudioSource>().Stop();
        }

        // Destroy unlock effect
        Destroy(unlockEffect.gameObject);        
    }
    #endregion
}
