/*
 * Acts as a drop target with a zone tag and a box collider. Once Occupy is called, the target
 * reports occupied, stops matching positions, shows the given sprite and fades that sprite's alpha
 * toward 1 on every LateUpdate.
 */
using UnityEngine;

public class mtaChevalHoldings : MonoBehaviour {


    public enum Zone
    {
        Right,
        Middle,
        Left
    }

    public Zone _Zone;

    bool _bIsOccupied;

    public Animator _HoldingAnimator;
    public SpriteRenderer _ReplaceableSprite;
    BoxCollider _Collider;
    Sprite _sp;
    float fAlpha;

    

    // Use this for initialization
    void Start () {

        _Collider = gameObject.GetComponent<BoxCollider>();
	}

    public bool IsOccupied()
    {
        return _bIsOccupied;
    }

    void _Update()
    {
        if(_sp != null)
        {
            
            
            _ReplaceableSprite.sprite = _sp;

            Color col = _ReplaceableSprite.color;

            // Exponential ease toward 1 from an initial 0; at 60 fps the first frame gives about
            // 0.083, the next about 0.16.
            fAlpha = Mathf.Lerp(fAlpha, 1.0f, Time.deltaTime * 5.0f);

            col.a = fAlpha;

            _ReplaceableSprite.color = col;

        }
    }

    private void LateUpdate()
    {
        _Update();
    }

    public void Occupy(Sprite sprite)
    {
        _bIsOccupied = true;
        _sp = sprite;
        
        _ReplaceableSprite.sprite = sprite;

        

        if(_HoldingAnimator!=null)
        {
            _HoldingAnimator.SetBool("ON", true);
        }

    }

    public bool IsInsideHolding(Vector3 position)
    {
        // Occupied holdings never match, so TestZone skips them and later drops there fall back to
        // Middle.
        if (_bIsOccupied) return false;
        return _Collider.bounds.Contains(position); 
    }
}
