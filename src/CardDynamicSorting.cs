/*
 * Once per frame, after movement has run, this sets the card sprite's sorting order from its
 * vertical position so that lower cards draw in front. Cards in hand get a large offset. UIPrompt
 * objects are skipped, and so are table cards parented under Foundation, Stock or Waste piles.
 */
using UnityEngine;

public class CardDynamicSorting : MonoBehaviour
{
    SpriteRenderer spriteRenderer;

    CardChars cardChars;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        cardChars = GetComponent<CardChars>();
    }

    void LateUpdate()
    {
        if (!CompareTag("UIPrompt")) // Проверяем, не тот ли это объект, у которого сортировка фиксирована.
        {
            if (cardChars != null && cardChars.isInHand)
            {
                // Example: at y = 2.5 this gives -250 + 10000 = 9750, so a hand card stays above a
                // table card unless the table card sits 100 or more units higher.
                spriteRenderer.sortingOrder = Mathf.RoundToInt(transform.position.y * -100) + 10000;
            }
            else
            {
                if (transform.parent != null)
                {
                    string parentName = transform.parent.name;
                    if (parentName.StartsWith("Foundation") ||
                        parentName.StartsWith("Stock") ||
                        parentName.StartsWith("Waste"))
                    {
                        // Cards under these piles keep whatever order they already have, because
                        // this script leaves it unchanged.
                        return;
                    }
                }

                spriteRenderer.sortingOrder = Mathf.RoundToInt(transform.position.y * -100);
            }
        }
    }
}
