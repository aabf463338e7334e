/*
 * Swaps each sprite the renderer shows for the same-named sprite from a skin folder in Resources.
 * Start fills the name map from the player's saved skin or from a preset NPC folder, and
 * LateUpdate does the swap every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ApplySkinAnimation : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public bool loadPredifinedSkin;
    public Texture2D predifinedTexture;

    public Dictionary<string, Sprite> spriteByName = new Dictionary<string, Sprite>();

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        if (CompareTag("Player"))
        {
            PickSkin(Singleton<PlayerProfileController>.Instance.currentPlayerProfile.reynardsSkin);
        }
        else if (loadPredifinedSkin && predifinedTexture != null)
        {
            PickPredifinedSkin();
        }
    }
    
    void LateUpdate()
    {
        // This runs after the animator has set this frame's sprite, and names absent from the map
        // keep the base sprite.
        if(spriteRenderer != null && spriteByName.ContainsKey(spriteRenderer.sprite.name))
        {
            spriteRenderer.sprite = spriteByName[spriteRenderer.sprite.name];
        }
    }

    public void PickSkin(string skinName)
    {
        spriteByName.Clear();

        // "Casual", null or empty leaves the map empty so the base sprites show, but the name is
        // still saved to the profile.
        if(skinName != "Casual" && !string.IsNullOrEmpty(skinName))
        {
            var path = "Skins/" + skinName;
            List<Sprite> allSprites = Resources.LoadAll<Sprite>(path).ToList();
            // Sprite names must be unique, because Dictionary.Add throws on a repeated key.
            allSprites.ForEach(sprite => spriteByName.Add(sprite.name, sprite));
        }

        Singleton<PlayerProfileController>.Instance.currentPlayerProfile.reynardsSkin = skinName;
    }

    public void PickPredifinedSkin()
    {
        spriteByName.Clear();

        List<Sprite> allSprites = Resources.LoadAll<Sprite>("Skins/NPCSkins/" + predifinedTexture.name).ToList();

        allSprites.ForEach(sprite => spriteByName.Add(sprite.name, sprite));
    }
}
