/*
 * Plays keyed Animator elements in and out as the shared time-lapse scrubber turns. Start finds
 * the mta_TIME_LAPSE component on GLOBE_SCRUBBER, registers this object and camera with it and
 * sets it to scrubber mode. Update then reads the scrubber's angle each frame and compares it with
 * each key's frame window. _InOut remembers which side each element is on, so ON_ENTER and ON_EXIT
 * are set only on a change.
 */
using UnityEngine;

public class mtaMapLapse : MonoBehaviour
{
    public Camera _SceneCamera;

    mta_TIME_LAPSE _timeLapse;

    public GameObject _Cotes;

    [System.Serializable]
    public class ElementKey
    {
        public Animator Element;
        public int StartFrame;
        public int EndFrame;
    }
    public ElementKey[] _ElementKeys;

    bool[] _InOut;

    float _fSpeed;

    // Use this for initialization
    void Start () 
    {
        _timeLapse = GameObject.Find("GLOBE_SCRUBBER").GetComponent<mta_TIME_LAPSE>();
        _timeLapse.GrabTimeLapse(this.gameObject, _SceneCamera);
        _timeLapse.SetMode(mta_TIME_LAPSE.TimeLapseMode.Scrubber);

        // A new bool array already holds false, so every element starts outside its window.
        _InOut = new bool [_ElementKeys.Length];
        for (int i = 0; i != _ElementKeys.Length; ++i)
            _InOut[i] = false;

	}

    void Update()
    {
        float fDelta = _timeLapse.GetAngle();
        Debug.Log(fDelta);
        // Convert.ToInt32 rounds half to even, so 12.5 becomes 12 and 13.5 becomes 14.
        int iDelta = System.Convert.ToInt32(fDelta);
        if (mtaHelpers.IsFingerDown())
        {
            Vector2 oDeltaMove = new Vector2();
            mtaHelpers.GetDeltaPosition(ref oDeltaMove);
            // The time scale follows horizontal finger travel; a move of -3 on x gives 3, and a
            // still finger gives 0.
            _fSpeed = Mathf.Abs(oDeltaMove.x);
        }
        else
        {
            _fSpeed = 1.0f;
        }

        for (int i = 0; i != _ElementKeys.Length; ++ i )
        {
            // Both ends are inclusive: with StartFrame 10 and EndFrame 20, an angle of 20.4 rounds
            // to 20 and is inside.
            if ((_ElementKeys[i].StartFrame <= iDelta) && (iDelta <= _ElementKeys[i].EndFrame))
                ProcessElement(i);
            else UnprocessEleement(i);

            Time.timeScale = _fSpeed;
        }

    }

    void ProcessElement(int iIndex)
    {
        if (!_InOut[iIndex])
        {
            // Clearing the opposite bool keeps ON_ENTER and ON_EXIT from both being true at once.
            _InOut[iIndex] = true;
            _ElementKeys[iIndex].Element.SetBool("ON_ENTER",true);
            _ElementKeys[iIndex].Element.SetBool("ON_EXIT", false);
        }
    }

	void UnprocessEleement(int iIndex)
    {
        if (_InOut[iIndex])
        {
            _InOut[iIndex] = false;
            _ElementKeys[iIndex].Element.SetBool("ON_EXIT", true);
            _ElementKeys[iIndex].Element.SetBool("ON_ENTER", false);
        }
    }
}
