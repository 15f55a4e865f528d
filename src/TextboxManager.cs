/*
 * Runs a persistent, single-instance dialogue box. ShowText loads an array of script lines,
 * freezes the player and inventory, and hands each line to HandleNextLine. Lines starting with ">"
 * are commands: facing, waits, animations, choices, hints, inventory changes, checkpoints, or a
 * method name to invoke. Most commands advance and recurse straight into the next line, while
 * plain lines are typed out by TypeLine with per-speaker sounds. Update moves the dialogue on: E
 * finishes typing or advances, number keys pick a choice, and all input is ignored during wait and
 * animation coroutines. HideText closes the box and restores control.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using System.Linq;
using UnityEngine.SceneManagement;

public class TextboxManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself.
    /// </summary>
    public static TextboxManager Instance;
    /// <summary>
    /// Taken from textPanel in Awake; used to make the panel invisible during waits without
    /// deactivating it.
    /// </summary>
    private CanvasGroup textCanvasGroup;
    public GameObject textPanel;
    public TextMeshProUGUI textDisplay;
    public GameObject speakerBox;
    public TextMeshProUGUI speakerDisplay;
    public GameObject player;
    [Header("Typing Settings")]
    public float typingSpeed = 0.1f;

    /// <summary>
    /// The script being played; HandleChoiceSelection replaces it with the chosen branch plus the
    /// lines that follow.
    /// </summary>
    private string[] lines;
    /// <summary>
    /// Position in lines; Update and the coroutines increment it before calling HandleNextLine
    /// again.
    /// </summary>
    private int currentLineIndex;

    private bool isTyping;
    private bool cancelTyping;
    private bool isOpen;
    /// <summary>
    /// True while a WAIT or ANIM coroutine runs; Update returns early so E presses cannot skip
    /// ahead.
    /// </summary>
    private bool isWaiting;

    private InteractableObject currentObject;

    private List<string> currentOptions = new List<string>();
    private bool isAwaitingChoice;
    /// <summary>
    /// Keyed by the number after "&gt;" in branch lines, so "&gt;2: text" is stored under key 2.
    /// </summary>
    private Dictionary<int, List<string>> choiceBranches = new(); // Stores branches for each choice

    public bool IsOpen() { return isOpen; }
    public GameObject hintPrefab; // Assign this in inspector
    [Header("Typing Sound Settings")]
    public AudioClip typingSoundClip;
    private AudioSource audioSource;
    public float typingSoundVolume = 1f; // Volume control for sound
    /// <summary>
    /// Serializable so the speakerSounds list can be edited in the Inspector.
    /// </summary>
    [System.Serializable]
    public class SpeakerSound
    {
        public string speakerName;
        public AudioClip soundClip;
    }

    /// <summary>
    /// Matched by exact name against the shown speaker; the first match wins, and unmatched
    /// speakers use typingSoundClip.
    /// </summary>
    public List<SpeakerSound> speakerSounds = new List<SpeakerSound>(); // Assign in Inspector

    private GameObject currentHint;
    void Awake()
    {
        // A duplicate destroys itself and returns before it can replace Instance or touch any UI.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        textCanvasGroup = textPanel.GetComponent<CanvasGroup>();

        // The panel starts hidden until ShowText opens it.
        if (textPanel != null)
            textPanel.SetActive(false);

        // The AudioSource is created at runtime, so none needs to be added in the scene.
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.volume = typingSoundVolume;
    }

    void Update()
    {
        // No input is read while the box is closed, when there is no keyboard, or while a wait or
        // animation runs.
        if (!isOpen || Keyboard.current == null || isWaiting)
            return;

        if (isAwaitingChoice)
        {
            // Listen for number keys 1, 2, 3, etc., to select choice
            for (int i = 0; i < currentOptions.Count; i++)
            {
                // Option i maps to digit key i+1, so the first option is key 1.
                Key key = Key.Digit1 + i; // Key.Digit1 = 1, Key.Digit2 = 2, etc.
                if (Keyboard.current[key].wasPressedThisFrame)
                {
                    // Passes the 1-based number, matching the keys parsed from ">1:" branch lines.
                    HandleChoiceSelection(i + 1);
                    return;
                }
            }
            // E is ignored until a choice is made.
            return; // Don't allow normal typing while awaiting choice
        }

        if (Keyboard.current.eKey.wasPressedThisFrame)
        {
            // A press during typing only completes the current line; the next press advances.
            if (isTyping)
                cancelTyping = true;
            else
            {
                // Advancing past the last line closes the box.
                currentLineIndex++;
                if (currentLineIndex < lines.Length)
                    HandleNextLine();
                else
                    HideText();
            }
        }
    }

    // ------- TEXT BOX COMMANDS ------- //
    // Character{Speaker name in the dialog box} , example: "Hello! {Ivan}"
    // <command> Makes the player character face a direction:, example: ">FACEPLAYER: left" or ">FACEPLAYER: right"
    // <command> Makes the NPC face a direction
    // <command> Pauses the animation for a specific amount of seconds
    // <command> Plays the walk animation for a character
    // <command> Shows you a choice with options that is written after the question, Answers are separated with "|" , and the lines for each answer follow it as ">{Answer Number}: line"
    // <command> Plays a cutscene segment (backup option for future if needed)
    // <command> Shows you a hint and allows you to edit it's duration
    // ------------------------------------- //
    // <function> Functions with no requirement specification are box specific and instantly deactivate after the dialog ends

    public void ShowText(string[] dialogueLines, InteractableObject source = null)
    {
        // Found by tag when not assigned, because this object outlives scene loads.
        if (player == null)
            player = GameObject.FindGameObjectWithTag("Player");

        textPanel.SetActive(true);
        isOpen = true;
        currentLineIndex = 0;
        lines = dialogueLines;
        currentObject = source;
        // Clears any choice left pending from an earlier dialogue.
        isAwaitingChoice = false;

        // The inventory is closed and locked while the dialogue is open; HideText unlocks it.
        if (InventoryManager.Instance != null)
        {
            if (InventoryManager.Instance.isOpen)
            {
                InventoryManager.Instance.CloseInventory();
            }
            InventoryManager.Instance.canOpenInventory = false;
        }

        if (player != null)
        {
            // Requires a PlayerController on the player and a GlobalFunctionInvoker instance;
            // Speed is set to 0 so the walk animation stops.
            player.GetComponent<PlayerController>().canMove = false;
            player.GetComponent<PlayerController>().canBlink = false;
            player.GetComponent<PlayerController>().animator.SetFloat("Speed", 0);
            GlobalFunctionInvoker.Instance.canRecharge = false;
        }

        HandleNextLine();
    }

    void HandleNextLine()
    {
        // Every command branch that recurses ends up here once the script runs out, which closes
        // the box.
        if (currentLineIndex >= lines.Length)
        {
            HideText();
            return;
        }

        // Trimmed, so indented commands still match their prefixes.
        string line = lines[currentLineIndex].Trim();

        // Commands that complete at once advance and recurse right away, so a run of them executes
        // in the same call before the next visible line.
        if (line.StartsWith(">FACEPLAYER:"))
        {
            // 12 is the length of ">FACEPLAYER:".
            string direction = line.Substring(12).Trim();
            FacePlayer(direction);

            // Now, continue reading the next line in HandleNextLine()
            currentLineIndex++;
            HandleNextLine(); // This will check for the next command or dialogue line
            return;
        }

        if (line.StartsWith(">FACE:")) // Handle the command for facing a character
        {
            string command = line.Substring(6).Trim(); // Remove ">FACE:" prefix
            HandleFaceCommand(command); // Process the animation command
            currentLineIndex++; // Move to next line after processing
            HandleNextLine(); // Process the next line in the dialogue
            return;
        }
        else if (line.StartsWith(">WAIT:"))
        {
            // The invariant culture means "1.5" always parses with a dot; float.Parse throws on a
            // malformed number.
            float delay = float.Parse(line.Substring(6).Trim(), System.Globalization.CultureInfo.InvariantCulture);
            // Returns without advancing; the coroutine moves to the next line after the delay.
            StartCoroutine(WaitAndContinue(delay));
            return;
        }
        else if (line.StartsWith(">ANIM:"))
        {
            string command = line.Substring(6).Trim();
            StartCoroutine(HandleAnimation(command));
            return;
        }
        // ------- CHOICES -------//
        else if (line.StartsWith(">Choice:"))
        {
            // Format ">Choice:Yes|No"; the options are not trimmed, so spaces around "|" remain in
            // the displayed text.
            isAwaitingChoice = true;
            currentOptions.Clear();
            choiceBranches.Clear();

            string[] options = line.Substring(8).Split('|');
            for (int i = 0; i < options.Length; i++)
            {
                currentOptions.Add(options[i]);
            }

            // Gather branch lines immediately after the choice line
            for (int i = currentLineIndex + 1; i < lines.Length; i++)
            {
                string branchLine = lines[i].Trim();

                // Stop when we find a line that's not a branch (doesn't start with ">")
                if (!branchLine.StartsWith(">"))
                    break;

                // Check if the line starts with a numeric index (e.g., "1:", "2:", etc.)
                int colonIndex = branchLine.IndexOf(':');
                // For example, ">2: Thanks" has its colon at 2, Substring(1,1) is "2", so "Thanks"
                // goes under key 2; the content may itself be a command such as ">WAIT: 1".
                if (colonIndex > 0 && int.TryParse(branchLine.Substring(1, colonIndex - 1), out int branchIndex))
                {
                    if (!choiceBranches.ContainsKey(branchIndex))
                    {
                        choiceBranches[branchIndex] = new List<string>();
                    }

                    // Add the branch line content to the appropriate choice index
                    choiceBranches[branchIndex].Add(branchLine.Substring(colonIndex + 1).Trim());
                }
            }

            // Display choices and wait for player input
            speakerDisplay.text = "";
            speakerBox.SetActive(false);
            ShowChoiceText();
            // currentLineIndex is left on the choice line, because HandleChoiceSelection collects
            // the trailing lines from that position.
            return;
        }
        // --------- SPAWN HINTS --------
        else if (line.StartsWith(">HINT:"))
        {
            // Format >HINT: "message" 3.5 — the text between the first and last quote, then a
            // duration; missing quotes or a bad number skip the hint, but the dialogue continues.
            string hintLine = line.Substring(6).Trim();
            int quoteStart = hintLine.IndexOf('"');
            int quoteEnd = hintLine.LastIndexOf('"');

            if (quoteStart != -1 && quoteEnd > quoteStart)
            {
                string message = hintLine.Substring(quoteStart + 1, quoteEnd - quoteStart - 1);
                string durationString = hintLine.Substring(quoteEnd + 1).Trim();
                if (float.TryParse(durationString, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float duration))
                {
                    ShowHint(message, duration);
                }
            }

            currentLineIndex++;
            HandleNextLine();
            return;
        }
        else if (line.StartsWith(">ADDITEM:"))
        {
            // 9 is the length of ">ADDITEM:"; InventoryManager.Instance must exist here.
            string itemId = line.Substring(9).Trim();
            InventoryManager.Instance.AddItemById(itemId);

            currentLineIndex++;
            HandleNextLine();
            return;
        }
        else if (line.StartsWith(">REMOVEITEM:"))
        {
            // 12 is the length of ">REMOVEITEM:".
            string itemId = line.Substring(12).Trim();
            InventoryManager.Instance.RemoveItemById(itemId);

            currentLineIndex++;
            HandleNextLine();
            return;
        }
        else if (line.StartsWith(">ADDDOC:"))
        {
            // 8 is the length of ">ADDDOC:".
            string docId = line.Substring(8).Trim();
            InventoryManager.Instance.AddDocById(docId);

            currentLineIndex++;
            HandleNextLine();
            return;
        }
        else if (line.StartsWith(">REMOVEDOC:"))
        {
            // 11 is the length of ">REMOVEDOC:".
            string docId = line.Substring(11).Trim();
            InventoryManager.Instance.RemoveDocById(docId);

            currentLineIndex++;
            HandleNextLine();
            return;
        }
        // -------- SAVE GAME -------//
        else if (line.StartsWith(">CHECKPOINT"))
        {
            // Matched without a colon, and anything after the word is ignored; it records the
            // active scene, the current spawn ID and the narrative phase.
            CheckpointManager.Instance.SetCheckpoint(
                SceneManager.GetActiveScene().name,
                SpawnManager.Instance.spawnPointID,
                NarrativeStateManager.Instance.currentPhase
            );

            currentLineIndex++;
            HandleNextLine();
            return;
        }
        // -------- FUNCTION TRIGGERS -------//
        else if (line.StartsWith(">"))
        {
            // Any other ">" line is a method name, e.g. ">OpenDoor" becomes "OpenDoor", passed to
            // MonoBehaviour.Invoke; the source object is preferred over the global invoker.
            string command = line.Substring(1).Trim();

            if (currentObject != null)
            {
                currentObject.Invoke(command, 0f);
            }
            else if (GlobalFunctionInvoker.Instance != null)
            {
                GlobalFunctionInvoker.Instance.Invoke(command, 0f);
            }
            else
            {
                Debug.LogWarning("No valid function target found for '" + command + "'");
            }

            currentLineIndex++;
            if (currentLineIndex < lines.Length)
                HandleNextLine();
            else
                HideText();

            return;
        }
        else
        {
            // ---------- DIALOGUE TEXT -------//
            string speakerName = ExtractSpeaker(ref line);
            speakerBox.SetActive(!string.IsNullOrEmpty(speakerName));
            speakerDisplay.text = speakerName ?? "";

            // The line index stays on this line until Update sees E after typing ends.
            StartCoroutine(TypeLine(line));
        }
    }

    AudioClip GetSpeakerSound(string speaker)
    {
        foreach (var soundData in speakerSounds)
        {
            if (soundData.speakerName == speaker)
                return soundData.soundClip;
        }
        return typingSoundClip; // Default if no match found
    }

    /// <summary>
    /// The direction is case-insensitive; an unknown direction logs a warning and leaves the
    /// animator unchanged.
    /// </summary>
    void FacePlayer(string direction)
    {
        if (player == null) return;
        Animator animator = player.GetComponent<Animator>();
        if (animator == null) return;

        Vector2 faceDirection = Vector2.zero;
        switch (direction.ToLower())
        {
            case "left": faceDirection = Vector2.left; break;
            case "right": faceDirection = Vector2.right; break;
            case "up": faceDirection = Vector2.up; break;
            case "down": faceDirection = Vector2.down; break;
            default: Debug.LogWarning("Unknown direction '" + direction + "' in >FACEPLAYER:"); return;
        }

        //Set animator parameters without Rigidbody2D
        animator.SetFloat("Horizontal", faceDirection.x);
        animator.SetFloat("Vertical", faceDirection.y);
        animator.SetFloat("HorizontalIdle", faceDirection.x);
        animator.SetFloat("VerticalIdle", faceDirection.y);
        animator.SetFloat("Speed", 0f); // Ensure idle
        animator.SetBool("isBlinking", false);
    }

    void HandleFaceCommand(string command)
    {
        // Assuming command format is ">FACE: Character Direction"
        string[] parts = command.Split(' ');
        if (parts.Length != 2)
        {
            Debug.LogWarning("Invalid >FACE: command format. Expected '>FACE: Character Direction'");
            return;
        }

        string characterName = parts[0];
        string direction = parts[1].ToLower();

        // GameObject.Find matches only active objects by name.
        GameObject character = GameObject.Find(characterName);
        if (character == null)
        {
            Debug.LogWarning("Character '" + characterName + "' not found in scene.");
            return;
        }

        Animator animator = character.GetComponent<Animator>();
        if (animator == null)
        {
            Debug.LogWarning("Animator not found on character '" + characterName + "'.");
            return;
        }

        // Reset other IdleDirections parameters to false
        animator.SetBool("WalkUp", false);
        animator.SetBool("IdleLeft", false);
        animator.SetBool("IdleRight", false);
        animator.SetBool("IdleDown", false);
        animator.SetBool("IdleUp", false);
        animator.SetBool("WalkLeft", false);
        animator.SetBool("WalkRight", false);
        animator.SetBool("WalkDown", false);

        switch (direction)
        {
            case "left":
                animator.SetBool("IdleLeft", true);
                break;
            case "right":
                animator.SetBool("IdleRight", true);
                break;
            case "up":
                animator.SetBool("IdleUp", true);
                break;
            case "down":
                animator.SetBool("IdleDown", true);
                break;
            default:
                Debug.LogWarning("Unknown direction '" + direction + "' in >FACE: command.");
                break;
        }
    }

    /// <summary>
    /// Only "Ivan_WalkTo (x, y)" does anything; any other ANIM command just hides the panel, shows
    /// it again and continues.
    /// </summary>
    IEnumerator HandleAnimation(string command)
    {
        isWaiting = true;
        HideTextPanel();

        if (command.StartsWith("Ivan_WalkTo"))
        {
            GameObject ivan = GameObject.Find("Ivan");

            if (ivan != null)
            {
                // For example, "Ivan_WalkTo (3.17, 1.38)" leaves "(3.17, 1.38)" for ParseVector2.
                Vector2 target = ParseVector2(command.Substring("Ivan_WalkTo".Length).Trim());
                IvanController ivanController = ivan.GetComponent<IvanController>();

                if (ivanController != null)
                {
                    yield return StartCoroutine(ivanController.WalkTo(target));
                }

                // Despawn or hide
                NarrativeStateManager.Instance.DeactivateObject("IvanCutsceneCorridor");
                ivan.SetActive(false);
            }
            else
            {
                Debug.LogWarning("Ivan is not in the scene.");
            }
        }

        ShowTextPanel();

        isWaiting = false;
        currentLineIndex++;
        HandleNextLine();
    }

    /// <summary>
    /// Hides the panel for the given number of seconds, then advances to the next line.
    /// </summary>
    IEnumerator WaitAndContinue(float duration)
    {
        isWaiting = true;
        HideTextPanel();

        yield return new WaitForSeconds(duration);

        ShowTextPanel();
        isWaiting = false;
        currentLineIndex++;
        HandleNextLine();
    }

    Vector2 ParseVector2(string str)
    {
        // Expects a string like "(3.17, 1.38)"
        str = str.Trim(new char[] { '(', ')' });
        string[] components = str.Split(',');
        return new Vector2(float.Parse(components[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(components[1], System.Globalization.CultureInfo.InvariantCulture));
    }

    void ShowChoiceText()
    {
        speakerDisplay.text = "";
        string content = "Сделайте выбор:\n";
        for (int i = 0; i < currentOptions.Count; i++)
        {
            // Numbered from 1 to match the digit keys read in Update.
            content += $"{i + 1}. {currentOptions[i]}\n";
        }
        textDisplay.text = content;
    }

    /// <summary>
    /// Builds a new script: the chosen branch followed by every later original line not starting
    /// with "&gt;". For ["&gt;Choice:A|B", "&gt;1: Yes", "&gt;2: No", "Bye"], choosing 2 gives
    /// ["No", "Bye"]. Commands after the choice are also dropped. Without a branch for that number,
    /// the box closes.
    /// </summary>
    void HandleChoiceSelection(int choiceIndex)
    {
        isAwaitingChoice = false;

        if (choiceBranches.TryGetValue(choiceIndex, out List<string> branchLines))
        {
            // Keep the remaining lines after the choice, skipping those that start with ">"
            List<string> trailingLines = new List<string>();
            for (int i = currentLineIndex + 1; i < lines.Length; i++)
            {
                if (!lines[i].Trim().StartsWith(">"))
                    trailingLines.Add(lines[i]);
            }

            // Reset because lines is replaced by the new array below.
            currentLineIndex = 0;

            // Add trailing lines after the selected branch
            lines = branchLines.Concat(trailingLines).ToArray();

            speakerDisplay.text = "";
            HandleNextLine();
        }
        else
        {
            HideText();
        }
    }

    /// <summary>
    /// Appends one character every typingSpeed seconds; cancelTyping shows the whole line at once
    /// and stops.
    /// </summary>
    IEnumerator TypeLine(string line)
    {
        isTyping = true;
        cancelTyping = false;
        textDisplay.text = "";

        // Counter to track the number of characters typed
        int charCount = 0;

        foreach (char letter in line)
        {
            if (cancelTyping)
            {
                textDisplay.text = line;
                break;
            }

            // Get the AudioClip for the current speaker
            AudioClip speakerSound = typingSoundClip;
            // The sound is chosen by the name currently in the speaker box, which ShowChoiceText
            // and HandleChoiceSelection clear.
            if (!string.IsNullOrEmpty(speakerDisplay.text))
            {
                speakerSound = GetSpeakerSound(speakerDisplay.text);
            }

            // Play typing sound for every second letter (excluding whitespaces)
            if (speakerSound != null && !char.IsWhiteSpace(letter))
            {
                charCount++;  // Track the number of characters typed for sound
                // Counts only non-whitespace letters, so for "Hi there" the sound plays on i, h, e
                // and e.
                if (charCount % 2 == 0) // Play the sound every second character
                {
                    audioSource.PlayOneShot(speakerSound, typingSoundVolume);
                }
            }

            // Type out the letter
            textDisplay.text += letter;
            yield return new WaitForSeconds(typingSpeed);
        }

        // Cleared so the next E press advances instead of cancelling.
        isTyping = false;
    }


    /// <summary>
    /// Undoes ShowText's locks; the source object's interaction is reset, then the reference is
    /// dropped.
    /// </summary>
    public void HideText()
    {
        textPanel.SetActive(false);
        speakerBox.SetActive(false);
        isOpen = false;

        if (player != null)
        {
            player.GetComponent<PlayerController>().canMove = true; // Re-enable movement after textbox closes
            player.GetComponent<PlayerController>().canBlink = true;
            GlobalFunctionInvoker.Instance.canRecharge = true;
        }
        if (InventoryManager.Instance != null)
        {
            InventoryManager.Instance.canOpenInventory = true;
        }
        currentObject?.ResetInteraction(); // Use the stored reference
        currentObject = null; // Clear after closing
    }

    string ExtractSpeaker(ref string line)
    {
        // Uses the last braces; any text after "}" is dropped, so "Hi {Ivan} there" becomes "Hi";
        // without braces it returns null and leaves the line unchanged.
        int start = line.LastIndexOf('{');
        int end = line.LastIndexOf('}');
        if (start >= 0 && end > start)
        {
            string speaker = line.Substring(start + 1, end - start - 1);
            line = line.Substring(0, start).Trim();
            return speaker;
        }
        return null;
    }

    /// <summary>
    /// Groups lines prefixed "[n]" by n, e.g. "[2] Hello" gives "Hello" under 2, and returns the
    /// group for interactionIndex, else the highest-numbered group, else a single "...". Lines
    /// without a numeric prefix are ignored.
    /// </summary>
    public string[] GetLinesForInteraction(string[] allLines, int interactionIndex)
    {
        var branches = new Dictionary<int, List<string>>();

        foreach (string line in allLines)
        {
            string trimmed = line.Trim();
            if (trimmed.StartsWith("[") && trimmed.Contains("]"))
            {
                int endBracket = trimmed.IndexOf(']');
                if (int.TryParse(trimmed.Substring(1, endBracket - 1), out int index))
                {
                    string content = trimmed.Substring(endBracket + 1).Trim();
                    if (!branches.ContainsKey(index))
                        branches[index] = new List<string>();
                    branches[index].Add(content);
                }
            }
        }

        // Preferred index if it exists
        if (branches.ContainsKey(interactionIndex))
            return branches[interactionIndex].ToArray();

        // Fallback: use the highest available index
        if (branches.Count > 0)
        {
            int fallback = branches.Keys.Max();
            return branches[fallback].ToArray();
        }

        return new[] { "..." };
    }

    /// <summary>
    /// Only turns the panel invisible, so isOpen stays true and the panel stays active during
    /// waits.
    /// </summary>
    void HideTextPanel()
    {
        if (textCanvasGroup != null)
        {
            textCanvasGroup.alpha = 0f;
            textCanvasGroup.interactable = false;
            textCanvasGroup.blocksRaycasts = false;
        }

        speakerBox.SetActive(false);
    }

    void ShowTextPanel()
    {
        if (textCanvasGroup != null)
        {
            textCanvasGroup.alpha = 1f;
            textCanvasGroup.interactable = true;
            textCanvasGroup.blocksRaycasts = true;
        }

        // The speaker box comes back only if a name was showing.
        if (!string.IsNullOrEmpty(speakerDisplay.text))
            speakerBox.SetActive(true);
    }

    /// <summary>
    /// Only one hint exists at a time; it is placed under the first Canvas found, and hintPrefab
    /// must be assigned.
    /// </summary>
    public void ShowHint(string message, float duration)
    {
        // Destroy previous hint if any
        if (currentHint != null)
            Destroy(currentHint);

        Canvas canvas = FindObjectOfType<Canvas>();
        if (canvas == null)
        {
            Debug.LogWarning("No Canvas found in scene to display hint.");
            return;
        }

        currentHint = Instantiate(hintPrefab, canvas.transform);
        HintDisplay hintDisplay = currentHint.GetComponent<HintDisplay>();
        if (hintDisplay != null)
        {
            hintDisplay.Initialize(message, duration);
        }
    }
}
