/*
 * A vertical gauge whose cursor is a Rigidbody2D: Clic makes it dynamic and pushes it up, and
 * OnTriggerStart makes it kinematic again. Every frame Update stretches the foreground sprite's Y
 * scale to the cursor's height as a share of the background's height, stores that share in facteur
 * for other scripts to read, and picks a colour from the optional mid zone. The private trigger
 * and mid-zone handlers report to target through SendMessage using fcName. Start caches the
 * components and must run before Update.
 */
using UnityEngine;

public class cyrodorVC_Gameplay_Jauge : MonoBehaviour
{
    public SpriteRenderer   BG_Sprite;
    public Transform        FG_Sprite;
    private SpriteRenderer  FG_sp;
    public GameObject       cursor;
    private Transform       cursorT;
    private Rigidbody2D     cursorRB;
    public GameObject       target;
    public string           fcName;
    public float            force;
    //Specific To Plage
    private bool            isInMidZone = false;
    public Color            InColor;
    public Color            AboveColor;
    private Color           BelowColor;
    public GameObject       MidZone;
    private Transform       MidZoneT;
    [HideInInspector]
    public float            facteur;

	// Use this for initialization
	void Start ()
    {
        cursorRB        = cursor.GetComponent<Rigidbody2D>();
        cursorT        = cursor.transform;
        FG_sp           = FG_Sprite.GetComponentInChildren<SpriteRenderer>();

        // The foreground's starting colour becomes the colour used below the mid zone.
        BelowColor      = FG_sp.color;

        if(MidZone)
            MidZoneT    = MidZone.transform;
	}

    public void Update()
    {
        if (gameObject.activeSelf)
        {
            //Gestion FG
            facteur             = cursorT.localPosition.y / (BG_Sprite.bounds.extents.y * 2.0f);
            FG_Sprite.localScale = new Vector3(FG_Sprite.localScale.x, facteur, FG_Sprite.localScale.z);
            // Without a MidZone the colour is always BelowColor; with one, a cursor world y below
            // the zone gives BelowColor and at or above gives AboveColor.
            Color zoneColor     = (MidZone) ? ((cursorT.position.y < MidZoneT.position.y) ? BelowColor : AboveColor) : BelowColor;
            FG_sp.color         = (isInMidZone) ? InColor : zoneColor;
        }
    }

    public void Show(bool on)
    {
        gameObject.SetActive(on);
    }

    private void OnTriggerStart()
    {
        cursorRB.isKinematic = true;
    }

    private void OnTriggerEnd()
    {
        // Only gauges without a MidZone report the end, passing this gauge's GameObject.
        if (!MidZone && target && !string.IsNullOrEmpty(fcName))
            target.SendMessage(fcName, gameObject);
    }

    public void Clic()
    {
        cursorRB.isKinematic = false;
        cursorRB.AddForce(Vector2.up * force);
    }

    //Specific To Plage
    private void OnMidEnter()
    {
        // Toggles rather than sets, so enter and exit calls must alternate to keep the flag right.
        isInMidZone = !isInMidZone;

        if (target)
            target.SendMessage(fcName, true);
    }

    private void OnMidExit()
    {
        isInMidZone = !isInMidZone;
        if (target)
            target.SendMessage(fcName, false);

    }
}
