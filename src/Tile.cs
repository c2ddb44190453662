using UnityEngine;

public class Tile : MonoBehaviour
{
    public Sprite[] sprites;
    // Start is called before the first frame update
    void Start()
    {
        SpriteRenderer sr = gameObject.AddComponent<SpriteRenderer>();
        // Shade ranges from 0.6 to 1, darkening tiles by up to 40%.
        float col = 1 - Random.value * 0.4f;
        sr.color = new Color(col, col, col);
        // Integer Range excludes the upper bound, so every sprite can be picked.
        sr.sprite = sprites[Random.Range(0, sprites.Length)];
    }
}
