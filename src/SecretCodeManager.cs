/*
 * This watches letter key presses and keeps the latest ones in a rolling buffer as long as the
 * code. When the buffer equals the code, it shows a message, opens the boss door and stops
 * listening. A set of the keys held at the end of each scanned frame stops a held key from
 * counting twice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class SecretCodeManager : MonoBehaviour
{
    [Header("Secret Code Settings")]
    public string secretCode = "xfcyjxb";

    /// <summary>
    /// This holds at most secretCode.Length letters, dropping the oldest first.
    /// </summary>
    private List<char> inputBuffer = new List<char>();
    private bool isSolved = false;
    private HashSet<Key> keysPressedLastFrame = new HashSet<Key>();

    void Update()
    {
        // Frames with no new key press skip the scan; keys released in them leave
        // keysPressedLastFrame, so pressing the same letter again counts.
        if (!Keyboard.current.anyKey.wasPressedThisFrame)
        {
            keysPressedLastFrame.RemoveWhere(keyCode => !Keyboard.current[keyCode].isPressed);
            return;
        }

        if (isSolved)
            return;

        foreach (var key in Keyboard.current.allKeys)
        {
            if (key == null)
                continue;

            var keyCode = key.keyCode;

            if (key.wasPressedThisFrame && !keysPressedLastFrame.Contains(keyCode))
            {
                char c = ConvertKeyToChar(keyCode);
                if (c != '\0')
                {
                    inputBuffer.Add(c);
                    // Example with a three-letter code: typing a, b, c, d leaves b, c, d.
                    if (inputBuffer.Count > secretCode.Length)
                        inputBuffer.RemoveAt(0);

                    CheckCodeMatch();
                }
            }
        }

        // The set is rebuilt from every key still held, so a key kept down is skipped until it is
        // released.
        keysPressedLastFrame.Clear();
        foreach (var key in Keyboard.current.allKeys)
        {
            if (key == null)
                continue;

            var keyCode = key.keyCode;
            if (key.isPressed)
            {
                keysPressedLastFrame.Add(keyCode);
            }
        }
    }


    char ConvertKeyToChar(Key key)
    {
        if (key >= Key.A && key <= Key.Z)
            return key.ToString().ToLower()[0];

        return '\0';
    }


    void CheckCodeMatch()
    {
        string buffer = new string(inputBuffer.ToArray());

        // Only lowercase letters reach the buffer, so a match is possible only when secretCode is
        // all lowercase letters.
        if (buffer == secretCode)
        {
            TextboxManager.Instance.HideText();

            string[] messages = new string[]
            {
               "Вы слышите звук щелчка, доносящийся от двери босса."
            };
            TextboxManager.Instance.ShowText(messages);

            // Once this is set, later Update calls return before scanning.
            isSolved = true;
            GlobalFunctionInvoker.Instance.OpenBossDoor();
        }
    }
}
