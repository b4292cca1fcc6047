/*
 * Shows the Oogle sprite that matches how many indies it holds. setIndies stores the count, which
 * CurIndies exposes, and copies the matching reference renderer's sprite, from idle at 0 up to
 * oggle5 at 5, onto the displayed renderer.
 */
using UnityEngine;

public class OogleController : MonoBehaviour
{

    public SpriteRenderer sprite;
    public SpriteRenderer oggle_idle;
    public SpriteRenderer oggle1;
    public SpriteRenderer oggle2;
    public SpriteRenderer oggle3;
    public SpriteRenderer oggle4;
    public SpriteRenderer oggle5;


    private int curIndies;

    public int CurIndies {
        get {
            return curIndies;
        }
    }

    public void setIndies(int val)
    {
        curIndies = val;
        // Counts outside 0 to 5 are still stored but leave the displayed sprite unchanged.
        switch (curIndies) {
            case 0:
                sprite.sprite = oggle_idle.sprite;
                break;
            case 1:
                sprite.sprite = oggle1.sprite;
                break;
            case 2:
                sprite.sprite = oggle2.sprite;
                break;
            case 3:
                sprite.sprite = oggle3.sprite;
                break;
            case 4:
                sprite.sprite = oggle4.sprite;
                break;
            case 5:
                sprite.sprite = oggle5.sprite;
                break;
                
        }
    
    }




    private void Start()
    {
        // Replaces any renderer assigned in the inspector with this object's own renderer, so
        // later sprite swaps show on this GameObject.
        sprite = GetComponent<SpriteRenderer>();
    }
    private void Update()
    {
    }
}
