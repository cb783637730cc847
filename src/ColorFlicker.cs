/*
 * Cycles a UI graphic through a list of colors, holding each for `delay` seconds while the
 * component is enabled. `Deactivate` stops the cycle and leaves the graphic in one fixed color.
 */
using UnityEngine;
using UnityEngine.UI;



public class ColorFlicker : MonoBehaviour {
    [SerializeField]
    private Graphic image;
    [SerializeField]
    private Color[] colors;
    [SerializeField]
    private Color deactivateColor;
    [SerializeField]
    private float delay;

    private int current;
    private float timer;

    public void Activate()
    {
        enabled = true;
    }

    public void Deactivate()
    {
        image.color = deactivateColor;
        enabled = false;
    }

    void Update () {
        if (timer <= 0)
        {
            // The index is incremented and then wrapped, so with three colors index 2 becomes 0.
            // Because `timer` starts at 0, the first frame shows index 1, not index 0.
            current = ++current % colors.Length;
            image.color = colors[current];
            timer = delay;
        }
        else
        {
            timer -= Time.deltaTime;
        }
    }
}
