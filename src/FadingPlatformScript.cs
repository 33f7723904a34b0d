/*
 * Fades a platform's alpha down to alphaWhenDissapear over timeToFade seconds and then destroys
 * its GameObject. Fading starts once, either from a subscribed trigger callback or when an object
 * tagged "rocketLeg" or "engineBlock" hits it. The collision path also needs the platform to be
 * interactable, which waits for a become-interactable trigger when that list has entries. Alpha is
 * read from and written to whichever SpriteRenderer, MeshRenderer and TileMesh are present.
 * OnDestroy removes the callbacks that Start adds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FadingPlatformScript : MonoBehaviour
{
    public float timeToFade, alphaWhenDissapear;

	[Tooltip("Set this alpha on Start. Set 0...1. If <=0 - value wont be overriden")]
	public float setStartAlpha = -1.0f;

	[Tooltip("Set this alpha when is interactable or start fading. Set 0...1. If <=0 - value wont be overriden")]
	public float overrideStartFadingAlpha = -1.0f;

    /// <summary>
    /// Set once fading starts and never cleared, so every later start request is ignored.
    /// </summary>
    private bool beganFading;

    private float startAlpha;
    private SpriteRenderer spriteRenderer;
    private MeshRenderer meshRenderer;
    private TileMesh tileMeshScript;
    private float currentAlpha;

	public List<TriggerScript> triggerBecomeInteractableObjectScriptList;
    public List<TriggerScript> triggerStartFadingObjectScriptList;
    public List<TriggerContinuousScript> TriggerStartFadingContEnterList;
    public List<TriggerContinuousScript> TriggerStartFadingContExitList;

    /// <summary>
    /// While true, collisions do not start the fade, but trigger callbacks to TriggerStartFading
    /// still can.
    /// </summary>
    private bool waitForTriggerBecomeInteractable;

	void Start()
    {
		spriteRenderer = GetComponent<SpriteRenderer> ();
		tileMeshScript = GetComponent<TileMesh> ();
		meshRenderer = GetComponent<MeshRenderer> ();


		// Only the sprite and the tile mesh are set here; the mesh renderer keeps its own alpha.
		if (setStartAlpha > 0.0f) {
			if (spriteRenderer != null) {
				spriteRenderer.color = new Color (spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, setStartAlpha);
				}

            if (tileMeshScript != null)
            {
                tileMeshScript.setAlpha(setStartAlpha);
            }

			currentAlpha = setStartAlpha;
			}

        beganFading = false;

        // With no interactable triggers, the start alpha is captured now; otherwise it is captured
        // when the first such trigger fires.
        if (triggerBecomeInteractableObjectScriptList == null)
        {
            waitForTriggerBecomeInteractable = false;
            setAlphaValues();
        }
        else if (triggerBecomeInteractableObjectScriptList.Count == 0)
        {
            waitForTriggerBecomeInteractable = false;
            setAlphaValues();
        }
        else
        {
            waitForTriggerBecomeInteractable = true;
            foreach (TriggerScript trigger in triggerBecomeInteractableObjectScriptList)
            {
                trigger.m_callbackOnTrigger += TriggerBecomeInteractable;
            }
        }

        if (triggerStartFadingObjectScriptList != null && triggerStartFadingObjectScriptList.Count > 0)
        {
            foreach (TriggerScript trigger in triggerStartFadingObjectScriptList)
            {
                trigger.m_callbackOnTrigger += TriggerStartFading;
            }
        }

        if (TriggerStartFadingContEnterList != null && TriggerStartFadingContEnterList.Count > 0)
        {
            foreach (TriggerContinuousScript triC in TriggerStartFadingContEnterList)
            {
                triC.m_callbackOnTriggerEnter += TriggerStartFading;
            }
        }
        if (TriggerStartFadingContExitList != null && TriggerStartFadingContExitList.Count > 0)
        {
            foreach (TriggerContinuousScript triC in TriggerStartFadingContExitList)
            {
                triC.m_callbackOnTriggerExit += TriggerStartFading;
            }
        }
    }

    /// <summary>
    /// Captures the alpha the fade starts from, and later sources win: a TileMesh forces 1, else
    /// the mesh material alpha, else the sprite alpha. A positive overrideStartFadingAlpha then
    /// replaces it and is written to the sprite and the tile mesh.
    /// </summary>
    private void setAlphaValues()
    {
		if (spriteRenderer != null)
        {
            currentAlpha = spriteRenderer.color.a;
        }

        if (meshRenderer != null)
        {
            currentAlpha = meshRenderer.material.color.a;
        }

        if (tileMeshScript != null)
        {
            currentAlpha = 1.0f;
        }

		if (overrideStartFadingAlpha > 0.0f) {
			if (spriteRenderer != null) {
				spriteRenderer.color = new Color (spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, overrideStartFadingAlpha);
				}

            if (tileMeshScript != null)
            {
                tileMeshScript.setAlpha(overrideStartFadingAlpha);
            }

            currentAlpha = overrideStartFadingAlpha;
			}         
		
		startAlpha = currentAlpha;
		}

    public void TriggerStartFading()
    {
        if (!beganFading)
        {
			// Re-read here, so the fade starts from the platform's alpha at this moment.
			setAlphaValues ();
            beganFading = true;
            StartCoroutine("Fade");
        }
    }

    public void TriggerBecomeInteractable()
    {
        if (waitForTriggerBecomeInteractable)
        {
            setAlphaValues();
            waitForTriggerBecomeInteractable = false;
        }
    }


    private IEnumerator Fade()
    {
		while (currentAlpha > alphaWhenDissapear) {
			float alpha = currentAlpha;
			// A fixed rate per second reaches the target in timeToFade: start 1, target 0.2 and
			// time 2 give 0.4 per second, about 0.0067 per frame at 60 fps. The last step can go
			// below the target before the loop ends.
			alpha -= (startAlpha-alphaWhenDissapear) / timeToFade * Time.deltaTime;

            if (spriteRenderer != null)
            {
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
            }

            if (tileMeshScript != null)
            {
                tileMeshScript.setAlpha(alpha);
            }
                
            if (meshRenderer != null)
            {
                meshRenderer.material.color = new Color(meshRenderer.material.color.r, meshRenderer.material.color.g, meshRenderer.material.color.b, alpha);
            }

            currentAlpha = alpha;      

			yield return null;
		}

        Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        foreach (TriggerScript trigger in triggerBecomeInteractableObjectScriptList)
        {
            // Destroyed Unity objects compare equal to null, so triggers already removed from the
            // scene are skipped.
            if (trigger != null)
            {
                trigger.m_callbackOnTrigger -= TriggerBecomeInteractable;
            }
        }

        foreach (TriggerScript trigger in triggerStartFadingObjectScriptList)
        {
            if (trigger != null)
            {
                trigger.m_callbackOnTrigger -= TriggerStartFading;
            }
        }

        foreach (TriggerContinuousScript triC in TriggerStartFadingContEnterList)
        {
            if (triC != null)
            {
                triC.m_callbackOnTriggerEnter -= TriggerStartFading;
            }
        }

        foreach (TriggerContinuousScript triC in TriggerStartFadingContExitList)
        {
            if (triC != null)
            {
                triC.m_callbackOnTriggerExit -= TriggerStartFading;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (!beganFading&& !waitForTriggerBecomeInteractable)
        {



            // Uses the startAlpha captured earlier; unlike TriggerStartFading, it does not re-read
            // the alpha.
            if (coll.gameObject.tag == "rocketLeg" || coll.gameObject.tag == "engineBlock")
            {
                beganFading = true;
                StartCoroutine("Fade");
            }           
        }  
        
    }
}
