/*
 * Serializable snapshot of game progress that CheckpointManager fills when a checkpoint is set and
 * reads back when it is restored.
 */
using System.Collections.Generic;

[System.Serializable]
public class CheckpointData
{
    public string sceneName;
    public string spawnPointID;
    public StoryPhase narrativePhase;
    public List<string> items;
    public List<string> documents;
    public List<string> playedCutscenes;
    public Dictionary<string, int> objectInteractions;
    public bool secretRoute;
    public bool eyeDocAdded;
    public bool inventoryHintPlayed;
    public bool enableDarkness;
    public float flashlightCharge;
    public float eyeTimer;
    public int eyesSpawned;
    public bool isSpawningEyes;
    public bool pipesPuzzle1Solved;
    public bool pipesPuzzle2Solved;

    /// <summary>
    /// Starts every collection empty, so a snapshot made with an object initializer holds no null
    /// collections even before SetCheckpoint replaces them.
    /// </summary>
    public CheckpointData()
    {
        items = new List<string>();
        documents = new List<string>();
        playedCutscenes = new List<string>();
        objectInteractions = new Dictionary<string, int>();
    }
}
