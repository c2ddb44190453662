/*
 * Base class for selectable menu entries: Menu highlights the current entry with Show, reverts it
 * with Hide and calls Activate when it is chosen.
 */
using UnityEngine;

public abstract class Icon : MonoBehaviour {
    private CanvasRenderer canvas;

    public abstract void Activate();

    public void Awake() {
        canvas = GetComponent<CanvasRenderer>();
    }

    public void Show() {
        // The highlight is a light blue tint with a 20% enlargement, which Hide reverts to white
        // at normal scale.
        canvas.SetColor(new Color(0.8f, 0.9f, 1f));
        transform.localScale = new Vector2(1.2f, 1.2f);
    }

    public void Hide() {
        canvas.SetColor(new Color(1f, 1f, 1f));
        transform.localScale = new Vector2(1f, 1f);
    }
}
