// The start: plays the engine's part. It loads the menu, then reads standard input a step a line:
// keys tapped together for one frame ("E", "W A"), "hold KEYS... SECONDS", "wait SECONDS", or an empty
// line for one frame. After each step it prints what changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

// The console collapses a message repeated frame after frame into one.
var lastLogged = new Dictionary<string, int>();
Engine.Output = message =>
{
    if (!lastLogged.TryGetValue(message, out int frame) || frame < Time.frameCount - 1)
        Console.WriteLine("[log] " + message);
    lastLogged[message] = Time.frameCount;
};

Scenes.Register();
Engine.Start(Scenes.Menu);
var shown = new Dictionary<string, string>();
Show();

string line;
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        if (words.Length == 0)
            Engine.Frame();
        else if (words[0] == "wait")
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        else if (words[0] == "hold")
            Engine.Hold(float.Parse(words[^1], CultureInfo.InvariantCulture), words[1..^1].Select(Parse).ToArray());
        else
            Engine.Tap(words.Select(Parse).ToArray());
    }
    catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine($"? {line}: {e.Message}");
    }
    Show();
}

static Key Parse(string name) => Enum.Parse<Key>(name, true);

void Show()
{
    Print("scene", SceneManager.GetActiveScene().name);
    var box = TextboxManager.Instance;
    bool typing = (bool)typeof(TextboxManager).GetField("isTyping", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
    bool visible = box.IsOpen() && box.textPanel.GetComponent<CanvasGroup>().alpha > 0;
    if (!typing)
        Print("dialogue", !visible ? "" : box.speakerBox.activeSelf ? $"{box.speakerDisplay.text}: {box.textDisplay.text}" : box.textDisplay.text);
    Print("hint", UnityEngine.Object.FindObjectOfType<HintDisplay>()?.hintText.text ?? "");
    var inventory = InventoryManager.Instance;
    string Tab(TMPro.TextMeshProUGUI label) => label.color.Equals(Color.yellow) ? $"[{label.text}]" : label.text;
    var slots = inventory.itemListContent.Cast<Transform>().Select(slot => slot.GetComponentInChildren<TMPro.TextMeshProUGUI>())
        .Select(text => (text.transform.Find("HighlightBorder").GetComponent<UnityEngine.UI.Image>().color.a > 0 ? "> " : "  ") + text.text);
    Print("inventory", !inventory.isOpen ? "" :
        $"{Tab(inventory.itemsTabLabel)} {Tab(inventory.docsTabLabel)}\n{string.Join("\n", slots)}\n{inventory.descriptionText.text}".TrimEnd());
}

void Print(string what, string now)
{
    now = now.TrimEnd();
    if ((shown.GetValueOrDefault(what) ?? "") == now) return;
    shown[what] = now;
    Console.WriteLine(now == "" ? $"<{what} closed>" : $"[{what}] {now.Replace("\n", "\n    ")}");
}
