using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class InventoryManager : MonoBehaviour
{
    public static InventoryManager Instance;

    [Header("Control")]
    public bool canOpenInventory = true;

    [Header("Inventory UI")]
    public GameObject inventoryPanel;
    public TextMeshProUGUI itemsTabLabel;
    public TextMeshProUGUI docsTabLabel;
    public GameObject itemSlotPrefab;
    public Transform itemListContent;
    public TextMeshProUGUI descriptionText;
    /// <summary>
    /// Read by InteractableObject so E presses are ignored while the panel is up.
    /// </summary>
    public bool isOpen = false;
    public GameObject player;

    /// <summary>
    /// True while the cursor is on the tab row, false while it is inside a list.
    /// </summary>
    bool isInTabMode = true;
    /// <summary>
    /// 0 selects items, 1 selects documents.
    /// </summary>
    int selectedTabIndex = 0;
    /// <summary>
    /// Index into the current tab's list; a down press on an empty list sets it to -1.
    /// </summary>
    int selectedItemIndex = 0;

    public List<InventoryItem> items = new List<InventoryItem>();
    public List<InventoryItem> documents = new List<InventoryItem>();
    /// <summary>
    /// Slot objects shown now; each RefreshUI destroys and rebuilds them.
    /// </summary>
    public List<GameObject> currentSlots = new List<GameObject>();

    [Header("Master Item/Doc List")]
    public List<InventoryItemData> allItems = new List<InventoryItemData>();
    public List<InventoryItemData> allDocuments = new List<InventoryItemData>();

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        // The panel starts hidden whatever state the scene saved it in.
        inventoryPanel.SetActive(false);
    }

    void Update()
    {
        // A screamer or pipe puzzle also freezes all inventory keys.
        if(!canOpenInventory || GlobalFunctionInvoker.Instance.isScreamerPlaying || GlobalFunctionInvoker.Instance.isPipePuzzleActive)
            return;

        if(Keyboard.current.iKey.wasPressedThisFrame)
        {
            if(isOpen)
                CloseInventory();
            else
                OpenInventory();
        }

        if(!isOpen)
            return;
        
        // From a list, Q returns to the tab row; only a second press, made in tab mode, closes.
        // The return keeps the same frame's E or arrow keys from acting.
        if(Keyboard.current.qKey.wasPressedThisFrame)
        {
            if(!isInTabMode)
            {
                // Enter tab mode from item list
                isInTabMode = true;
                selectedItemIndex = 0;
                RefreshUI();
            }
            else
            {
                // Exit tab mode, close the inventory
                CloseInventory();
            }
            return;
        }

        if(isInTabMode)
        {
            // Tab navigation
            if(Keyboard.current.leftArrowKey.wasPressedThisFrame || Keyboard.current.rightArrowKey.wasPressedThisFrame ||
            Keyboard.current.aKey.wasPressedThisFrame || Keyboard.current.dKey.wasPressedThisFrame)
            {
                // Any horizontal key toggles the tab, but the documents tab is reached only when
                // documents exist; otherwise every press lands on items.
                if(selectedTabIndex == 0 && documents.Count > 0)
                    selectedTabIndex = 1;
                else
                    selectedTabIndex = 0;

                RefreshUI();
            }

            // Exit tab mode
            if(Keyboard.current.eKey.wasPressedThisFrame)
            {
                // E enters the current tab's list with the first entry selected.
                isInTabMode = false;
                selectedItemIndex = 0;
                RefreshUI();
            }
        }
        else
        {
            // Item navigation
            if(Keyboard.current.downArrowKey.wasPressedThisFrame || Keyboard.current.sKey.wasPressedThisFrame)
            {
                // Clamped to the last slot: with 3 slots, index 2 stays 2. With no slots the bound
                // is -1, so the index becomes -1 and the description is blanked; the next up press
                // brings it back to 0.
                selectedItemIndex = Mathf.Min(selectedItemIndex + 1, currentSlots.Count - 1);
                RefreshUI();
            }
            else if(Keyboard.current.upArrowKey.wasPressedThisFrame || Keyboard.current.wKey.wasPressedThisFrame)
            {
                selectedItemIndex = Mathf.Max(selectedItemIndex - 1, 0);
                RefreshUI();
            }
        }
    }

    /// <summary>
    /// Shows a one-time hint, stops the player and their walk animation, turns recharging off, and
    /// always opens on the items tab in tab mode.
    /// </summary>
    public void OpenInventory()
    {
        if(!GlobalFunctionInvoker.Instance.inventoryHintPlayed)
        {
            GlobalFunctionInvoker.Instance.inventoryHintPlayed = true;
            TextboxManager.Instance.ShowHint("Используйте стрелки, Q и E для управления инвентарем.", 10f);
        }

        if (player == null)
            player = GameObject.FindGameObjectWithTag("Player");
        player.GetComponent<PlayerController>().canMove = false;
        player.GetComponent<PlayerController>().animator.SetFloat("Speed", 0f);
        GlobalFunctionInvoker.Instance.canRecharge = false;
        
        isOpen = true;
        isInTabMode = true;
        selectedTabIndex = 0;
        selectedItemIndex = 0;
        inventoryPanel.SetActive(true);
        RefreshUI();
    }

    /// <summary>
    /// Copes with a missing player, turns recharging back on and destroys the slots while the panel
    /// is hidden.
    /// </summary>
    public void CloseInventory()
    {
        if (player == null)
            player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
            player.GetComponent<PlayerController>().canMove = true;
        GlobalFunctionInvoker.Instance.canRecharge = true;
        
        isOpen = false;
        inventoryPanel.SetActive(false);
        ClearSlots();
    }

    /// <summary>
    /// Colors the tab labels, then destroys and re-creates one slot per entry in the selected list.
    /// Slot text is gray in tab mode, and the highlight alpha is 1 only on the selected slot in
    /// list mode.
    /// </summary>
    void RefreshUI()
    {
        bool hasDocs = documents.Count > 0;

        // Tab color logic
        docsTabLabel.color = isInTabMode
            ? (selectedTabIndex == 1 ? (hasDocs ? Color.yellow : Color.white) : Color.gray)
            : Color.gray;

        itemsTabLabel.color = isInTabMode
            ? (selectedTabIndex == 0 ? Color.yellow : Color.white)
            : Color.gray;

        // Prevent landing on empty doc tab
        if (isInTabMode && selectedTabIndex == 1 && !hasDocs)
            selectedTabIndex = 0;

        var list = selectedTabIndex == 0 ? items : documents;

        ClearSlots();

        for (int i = 0; i < list.Count; i++)
        {
            var item = list[i];
            GameObject slot = Instantiate(itemSlotPrefab, itemListContent);

            // Grab main text and highlight borders
            TextMeshProUGUI slotText = slot.GetComponentInChildren<TextMeshProUGUI>();
            // The border is looked up under the slot's first TextMeshProUGUI, not under the slot
            // root.
            GameObject highlightBorder = slotText.transform.Find("HighlightBorder")?.gameObject;

            if (highlightBorder == null)
            {
                Debug.LogWarning($"No 'SelectionHighlight' found on slot {i}");
            }
            else
            {
                bool shouldBeVisible = !isInTabMode && (i == selectedItemIndex);
                Debug.Log($"Highlight status: {(highlightBorder.activeSelf ? "Active" : "Inactive")}, Should show: {shouldBeVisible}");
            }

            slotText.text = item.name;
            slotText.color = isInTabMode ? Color.gray : Color.white;

            // Apply highlight only if NOT in tab mode and this is the selected slot
            if (highlightBorder != null)
            {
                Image highlightImage = highlightBorder.GetComponent<Image>();
                if (highlightImage != null)
                {
                    float targetAlpha = (!isInTabMode && i == selectedItemIndex) ? 1f : 0f;
                    Color color = highlightImage.color;
                    color.a = targetAlpha;
                    highlightImage.color = color;
                }
            }

            currentSlots.Add(slot);
        }

        // The bounds check also covers the -1 index from an empty list.
        if (!isInTabMode && selectedItemIndex >= 0 && selectedItemIndex < list.Count)
            descriptionText.text = list[selectedItemIndex].description;
        else
            descriptionText.text = "";
    }

    void ClearSlots()
    {
        foreach (var slot in currentSlots)
        {
            Destroy(slot);
        }
        currentSlots.Clear();
    }

    /// <summary>
    /// Adds a copy of the master entry only if the ID is known and not already held, then re-sorts
    /// by ID into a new list. Any outside reference to the old list no longer sees changes.
    /// </summary>
    public void AddItemById(string id)
    {
        var item = allItems.FirstOrDefault(i => i.id == id);
        if (item != null && !items.Any(i => i.id == id))
        {
            items.Add(new InventoryItem(item.id, item.name, item.description));
            items = items.OrderBy(i => i.id).ToList();
            if (isOpen) RefreshUI();
        }
    }

    /// <summary>
    /// Same rules as AddItemById, applied to documents.
    /// </summary>
    public void AddDocById(string id)
    {
        var doc = allDocuments.FirstOrDefault(i => i.id == id);
        if (doc != null && !documents.Any(i => i.id == id))
        {
            documents.Add(new InventoryItem(doc.id, doc.name, doc.description));
            documents = documents.OrderBy(i => i.id).ToList();
            if (isOpen) RefreshUI();
        }
    }

    /// <summary>
    /// Removes every entry with this ID; an unknown ID changes nothing.
    /// </summary>
    public void RemoveItemById(string id)
    {
        items.RemoveAll(i => i.id == id);
        if (isOpen) RefreshUI();
    }

    public void RemoveDocById(string id)
    {
        documents.RemoveAll(i => i.id == id);
        if (isOpen) RefreshUI();
    }

    /// <summary>
    /// Rebuilds both lists through the Add methods, so IDs missing from the master lists are
    /// dropped and duplicate IDs collapse to one entry.
    /// </summary>
    public void RestoreInventory(List<string> itemIds, List<string> docIds)
    {
        items.Clear();
        documents.Clear();

        foreach (string id in itemIds)
        {
            AddItemById(id);
        }

        foreach (string id in docIds)
        {
            AddDocById(id);
        }

        Debug.Log("[InventoryManager] Inventory restored.");
    }

    /// <summary>
    /// Master record; a held InventoryItem copies its three fields.
    /// </summary>
    [System.Serializable]
    public class InventoryItemData
    {
        public string id;
        public string name;
        public string description;
    }

    [System.Serializable]
    public class InventoryItem
    {
        public string id;
        public string name;
        public string description;

        public InventoryItem(string id, string name, string description)
        {
            this.id = id;
            this.name = name;
            this.description = description;
        }
    }
}
