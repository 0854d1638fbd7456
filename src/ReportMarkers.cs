/*
 * Shows and hides two thin colored bar markers, each created on the first show call and reused
 * afterward. The ON methods build their bar through the color CreateSprite on first use and
 * otherwise move it back to its display position. The OFF methods move the bar to (100, 10, 10)
 * instead of destroying it, so the static fields keep holding the same object. The byte-array
 * CreateSprite and SetSprite build or swap sprites from encoded image data.
 */
using UnityEngine;

public class ReportMarkers : MonoBehaviour
{
    public static Color32 Color_bg = new Color32(168, 168, 168, 255);
    public static Color32 ColorRed = new Color32(255, 0, 0, 255);
    public static Color32 ColorDarkViolet = new Color32(148, 0, 211, 255);

    /// <summary>
    /// Null until the first ONrepStart call; later ON calls reposition this same object rather than
    /// creating another.
    /// </summary>
    private static GameObject GOrepStart = null;
    private static GameObject GOrepUpdate = null;

    public static void ONrepStart()
    {
        if (GOrepStart == null)
        {
            GOrepStart = CreateSprite("repStart", ColorRed, new Vector3(0, 5, 1), 440, 10, false);
        }
        else
        {
            GOrepStart.transform.position = new Vector3(0, 5, 1);
        }
    }
      
    public static void OFFrepStart()
    {
        if (GOrepStart != null)
        {
            // Does nothing if ONrepStart was never called, because there is no object to move yet.
            GOrepStart.transform.position = new Vector3(100, 10, 10);            
        }
    }

    public static void ONrepUpdate()
    {
        if (GOrepUpdate == null)
        {
            // Sits 0.1 units below the start bar, which is exactly one bar height, so the two bars
            // stack without overlapping.
            GOrepUpdate = CreateSprite("repUpdate", ColorDarkViolet, new Vector3(0f, 4.9f, 1), 440, 10, false);
        }
        else
        {
            GOrepUpdate.transform.position = new Vector3(0f, 4.9f, 1);
        }
    }

    public static void OFFrepUpdate()
    {
        if (GOrepUpdate != null)
        {
            GOrepUpdate.transform.position = new Vector3(100, 10, 10);
        }
    }


    public static GameObject CreateSprite(string name, Color32 color, Vector3 position, int width, int height, bool fCollider)
    {
        GameObject goSprite = new GameObject(name);
        goSprite.transform.position = position;
        goSprite.transform.localScale = new Vector3(1, 1, 1);
        SpriteRenderer srSprite = goSprite.AddComponent<SpriteRenderer>();
        Texture2D tex = new Texture2D(width, height);
        // With the pivot centered and Sprite.Create's default of 100 pixels per unit, a 440 by 10
        // texture becomes a 4.4 by 0.1 unit bar.
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        srSprite.sprite = sprite;
        srSprite.color = color;
        if (fCollider)
        {
            BoxCollider coll = goSprite.AddComponent<BoxCollider>();
            // Keeps the collider's x and y sizes but sets its depth to 0.1.
            coll.size = new Vector3(coll.size.x, coll.size.y, 0.1f);
        }
        goSprite.isStatic = true;
        return goSprite;
    }

    public static GameObject CreateSprite(string name, byte[] image, Vector3 position, Vector3 scale, bool fCollider = false)
    {
        GameObject goSprite = new GameObject(name);
        goSprite.transform.position = position;
        goSprite.transform.localScale = scale;
        SpriteRenderer srSprite = goSprite.AddComponent<SpriteRenderer>();
        // The zero size is replaced when LoadImage resizes the texture to the decoded image, so
        // the rect below uses the real dimensions.
        Texture2D tex = new Texture2D(0, 0);
        tex.LoadImage(image);
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        srSprite.sprite = sprite;
        if (fCollider)
        {
            BoxCollider coll = goSprite.AddComponent<BoxCollider>();
            coll.size = new Vector3(coll.size.x, coll.size.y, 0.1f);
        }
        goSprite.isStatic = true;
        return goSprite;
    }

    public static void SetSprite(byte[] image, GameObject spriteGO)
    {
        // The object must already have a SpriteRenderer, as CreateSprite objects do; only the
        // sprite changes, while position, scale and color stay as they were.
        SpriteRenderer srSprite = spriteGO.GetComponent<SpriteRenderer>();
        Texture2D tex = new Texture2D(0, 0);
        tex.LoadImage(image);
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        srSprite.sprite = sprite;
    }
}
