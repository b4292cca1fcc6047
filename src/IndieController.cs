using System.Collections.Generic;
using UnityEngine;

public class IndieController : MonoBehaviour
{
    public float walkspeed;
    /// <summary>
    /// These renderers only supply sprites, which are copied onto curSpeak.
    /// </summary>
    public List<SpriteRenderer> speaks;
    public SpriteRenderer curSpeak;
    public OogleGameLogic ogleGameLogic;

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector3(transform.position.x + walkspeed * Time.deltaTime, transform.position.y, transform.position.z);

        // Characters come from both sides, so which way it walks tells whether it has reached the Oogle.
        float oogleX = ogleGameLogic.OogleController.transform.position.x;
        if (walkspeed > 0 && transform.position.x >= oogleX || walkspeed < 0 && transform.position.x <= oogleX)
        {
            EventsBusV2.DispatchEvent(new IndieOogledEvent());
            Destroy(gameObject);
        }
        else if (ogleGameLogic.gameState == OogleGameLogic.GameState.Playing && Input.GetMouseButtonDown(0))
        {
            Vector3 tap = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (Mathf.Abs(tap.x - transform.position.x) <= 1f)
            {
                EventsBusV2.DispatchEvent(new IndieCrappedEvent(transform));
                Destroy(gameObject);
            }
        }
    }
}
