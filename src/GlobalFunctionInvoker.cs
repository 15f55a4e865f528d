/*
 * Persistent singleton that holds shared game state: flashlight charge and darkness, puzzle and
 * story flags, and helpers that scene events call to swap paired objects, toggle corridor triggers
 * and run the protohound intro. Each frame, Update first forces the player's flashlight mask off
 * when darkness is disabled. While the mask is on, it then drains charge, scales the light and
 * darkness from that charge, and clears eyes when charge is above 0.4; otherwise it sets the
 * darkness near opaque. Last, it handles the R-key recharge and has EyeManager spawn eyes. The
 * player and its "Flashlight" child are looked up by tag on every call, so no references are
 * cached between scenes.
 */
using Unity.Cinemachine;
using UnityEngine.InputSystem;
using UnityEngine;
using TMPro;

public class GlobalFunctionInvoker : MonoBehaviour
{
    public static GlobalFunctionInvoker Instance;

    /// <summary>
    /// Kept in the range 0..1; drives the flashlight scale, the sprite alpha and the darkness
    /// opacity.
    /// </summary>
    public float flashlightCharge = 1f; 
    /// <summary>
    /// Charge lost per second while the flashlight is on; at 0.02, a full charge lasts 50 seconds.
    /// </summary>
    public float depletionRate = 0.02f;
    public bool canRecharge = true;
    public float rechargeCooldown = 0.5f;  
    /// <summary>
    /// Starting far in the past lets the first R press pass the cooldown check at once.
    /// </summary>
    private float lastRechargeTime = -999f; 
    public float rechargeAmount = 0.1f;    
    /// <summary>
    /// When false, RestoreFlashlightState turns the mask off every frame and IsFlashlightEnabled
    /// reports false, so the flashlight cannot stay lit.
    /// </summary>
    public bool enableDarkness;
    /// <summary>
    /// Set from charge, from 0.97 at full charge up to 0.999 at zero; also set to 0.999 whenever
    /// the flashlight is off.
    /// </summary>
    public float darknessOpacity;
    /// <summary>
    /// Copied from IsFlashlightEnabled every frame.
    /// </summary>
    public bool maskenabled;
    public bool isScreamerPlaying;
    public bool eyeDocAdded;
    public bool inventoryHintPlayed;
    public bool secretRoute;
    [Header("Puzzle Prefabs")]
    public GameObject pipePuzzlePrefab1;
    public GameObject pipePuzzlePrefab2;
    public bool isPipePuzzleActive;
    public bool pipesPuzzle1Solved;
    public bool pipesPuzzle2Solved;
    public string deathMessage = "Если ты это читаешь, то я облажался.";


    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Update()
    {
        // Runs before the enabled check, so a mask left on while darkness is off is switched off
        // before any charge is drained.
        RestoreFlashlightState();
        maskenabled = IsFlashlightEnabled();

        if (IsFlashlightEnabled())
        {
            // At 60 fps this is 0.02 × 1/60 ≈ 0.00033 per frame; the clamp stops the charge at
            // zero.
            flashlightCharge -= depletionRate * Time.deltaTime;
            flashlightCharge = Mathf.Clamp01(flashlightCharge);

            ApplyFlashlightEffects(flashlightCharge);
            // Eyes are cleared only while EyeManager is spawning and the charge is still above
            // 0.4.
            if(flashlightCharge > 0.4f && EyeManager.Instance.isSpawningEyes)
            {
               EyeManager.Instance.ClearAllEyes();
            }
        }
        else
        {
            darknessOpacity = 0.999f;
        }

        HandleRechargeInput();
        // Called every frame, after the charge and the recharge have been updated.
        EyeManager.Instance.HandleEyeSpawning();

    }


    public void ChangeTriggersInCorridor2Fake()
    {
        // Uses the first triggers component found in the scene; the two Corridor2 methods set
        // fakeTrigger and Corridor3Trigger to opposite states.
        triggers corridorTriggers = FindObjectOfType<triggers>();
        corridorTriggers.fakeTrigger.SetActive(false);
        corridorTriggers.Corridor3Trigger.SetActive(true);
    }

    public void ChangeTriggersInCorridor2Real()
    {
        triggers corridorTriggers = FindObjectOfType<triggers>();
        corridorTriggers.fakeTrigger.SetActive(true);
        corridorTriggers.Corridor3Trigger.SetActive(false);
    }

    public void TryToChangeToPeter()
    {
        Objects objects = FindObjectOfType<Objects>();

        // Shows object2 in about 2% of calls; otherwise it keeps object1 shown.
        if (UnityEngine.Random.value < 0.02f)
        {
            objects.object1.SetActive(false);
            objects.object2.SetActive(true);
        }
        else
        {
            objects.object1.SetActive(true);
            objects.object2.SetActive(false);
        }
    }

    public void OpenBossDoor()
    {
        Objects objects = FindObjectOfType<Objects>();

        // Unlike the other swaps, this has no condition: object2 is always shown and object1 is
        // hidden.
        objects.object1.SetActive(false);
        objects.object2.SetActive(true);
    }

    /// <summary>
    /// Turning this off makes the next Update force the flashlight mask off.
    /// </summary>
    public void ToggleDarkness()
    {
        if (enableDarkness)
        {
            enableDarkness = false;
        }
        else
        {
            enableDarkness = true;
        }
    }

    public void ToggleFlashlight()
    {
        // Does nothing if the Flashlight child or its SpriteMask is missing.
        Transform flashlight = GameObject.FindGameObjectWithTag("Player").transform.Find("Flashlight");
        if (flashlight != null)
        {
            SpriteMask maskCone = flashlight.GetComponent<SpriteMask>();
            if (maskCone != null)
            {
                if (!maskCone.enabled)
                {
                    // Switching on resets opacity to its lightest value before the next Update
                    // recomputes it from charge.
                    darknessOpacity = 0.97f;
                    maskCone.enabled = true;
                }
                else
                {
                    maskCone.enabled = false;
                }
                // The new state is saved under the FlashlightEnabled key.
                PlayerPrefs.SetInt("FlashlightEnabled", maskCone.enabled ? 1 : 0);
                Debug.Log(maskCone.enabled ? "enabled" : "disabled");
                PlayerPrefs.Save();
            }
        }
    }

    public void RestoreFlashlightState()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            Transform flashlight = player.transform.Find("Flashlight");
            if (flashlight != null)
            {
                SpriteMask maskCone = flashlight.GetComponent<SpriteMask>();
                if (maskCone != null)
                {
                    // This only ever disables the mask; it never turns the flashlight back on.
                    if (!enableDarkness)
                    {
                        maskCone.enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// True only when darkness is on and the player's Flashlight child has an enabled SpriteMask;
    /// any missing piece gives false.
    /// </summary>
    private bool IsFlashlightEnabled()
    {
        if (!enableDarkness)
        {
            return false;
        }

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            Transform flashlight = player.transform.Find("Flashlight");
            if (flashlight != null)
            {
                SpriteMask maskCone = flashlight.GetComponent<SpriteMask>();
                return maskCone != null && maskCone.enabled;
            }
        }
        return false;
    }


    /// <summary>
    /// Maps charge linearly: at charge 0.5 the scale is 0.65, the sprite alpha is 0.65 and the
    /// darkness opacity is 0.9845.
    /// </summary>
    private void ApplyFlashlightEffects(float chargeLevel)
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null) return;

        Transform flashlight = player.transform.Find("Flashlight");
        if (flashlight != null)
        {
            float minScale = 0.3f; 
            float maxScale = 1.0f; 

            float newScale = Mathf.Lerp(minScale, maxScale, chargeLevel);

            flashlight.localScale = new Vector3(newScale, newScale, 1f);

            SpriteRenderer spriteRenderer = flashlight.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                Color color = spriteRenderer.color;
                color.a = Mathf.Lerp(0.3f, 1f, chargeLevel);
                spriteRenderer.color = color;
            }
        }

        // Uses inverted charge, so the darkness thickens as charge falls; it is set even when the
        // Flashlight child is missing.
        float minOpacity = 0.97f; 
        float maxOpacity = 0.999f;
        darknessOpacity = Mathf.Lerp(minOpacity, maxOpacity, 1f - chargeLevel); 
    }


    private void HandleRechargeInput()
    {
        // Recharging is blocked while a screamer plays, a pipe puzzle is open, or the flashlight
        // is off.
        if (!canRecharge || !IsFlashlightEnabled() || isScreamerPlaying || isPipePuzzleActive)
            return;
        

        // With default values, each press adds 0.1 but at most once per 0.5 s; presses at 1.0 s
        // and 1.3 s give one recharge.
        if (Keyboard.current != null && Keyboard.current[Key.R].wasPressedThisFrame && Time.time - lastRechargeTime >= rechargeCooldown)
        {
            flashlightCharge += rechargeAmount;
            flashlightCharge = Mathf.Clamp01(flashlightCharge);
            lastRechargeTime = Time.time;
        }
    }

    /// <summary>
    /// Hides the first Note-tagged object by zeroing its sprite alpha; the object itself stays
    /// active.
    /// </summary>
    public void HideNote()
    {
        GameObject note = GameObject.FindGameObjectWithTag("Note");

        if (note != null)
        {
            SpriteRenderer sr = note.GetComponent<SpriteRenderer>();
            Color color = sr.color;
            color.a = 0f;
            sr.color = color;
        }
    }

    public void TryToSwapDoors1()
    {
        Objects objects = FindObjectOfType<Objects>();

        // Shows object2 only once puzzle 1 is solved, so calling this again after solving swaps
        // the pair.
        if (pipesPuzzle1Solved)
        {
            objects.object1.SetActive(false);
            objects.object2.SetActive(true);
        }
        else
        {
            objects.object1.SetActive(true);
            objects.object2.SetActive(false);
        }
    }

    public void TryToSwapDoors2()
    {
        Objects objects = FindObjectOfType<Objects>();

        // Same swap as TryToSwapDoors1, but gated on the second puzzle.
        if (pipesPuzzle2Solved)
        {
            objects.object1.SetActive(false);
            objects.object2.SetActive(true);
        }
        else
        {
            objects.object1.SetActive(true);
            objects.object2.SetActive(false);
        }
    }

    public void HandleProtohoundIntro()
    {
        StartCoroutine(RunProtohoundIntroCutscene());
    }

    private System.Collections.IEnumerator RunProtohoundIntroCutscene()
    {
        // Each missing piece (the Protohound-tagged object, its controller or a CinemachineCamera)
        // logs a warning and ends the cutscene before the camera is touched.
        GameObject protohound = GameObject.FindGameObjectWithTag("Protohound");
        if (protohound == null)
        {
            Debug.LogWarning("Protohound not found in scene!");
            yield break;
        }

        ProtohoundController controller = protohound.GetComponent<ProtohoundController>();
        if (controller == null)
        {
            Debug.LogWarning("ProtohoundController not found!");
            yield break;
        }

        CinemachineCamera vcam = FindObjectOfType<CinemachineCamera>();
        if (vcam == null)
        {
            Debug.LogWarning("No CinemachineVirtualCamera found!");
            yield break;
        }

        // The camera is returned to the player afterwards, if one was found.
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        // The camera follows the protohound for 1.5 s before TriggerCorruption, then for 6 s more
        // before it switches back.
        vcam.Follow = protohound.transform;
        yield return new WaitForSeconds(1.5f); 

        controller.TriggerCorruption();

        yield return new WaitForSeconds(6f);

        if (player != null)
        {
            vcam.Follow = player.transform;
        }

        // Afterwards, eyes are cleared, charge is refilled to full, and ProtohoundAI is enabled if
        // the protohound has one.
        EyeManager.Instance.ClearAllEyes();
        flashlightCharge = 1f; 
        ProtohoundAI ai = protohound.GetComponent<ProtohoundAI>();
        if (ai != null)
        {
            ai.enabled = true;
        }
    }
}
