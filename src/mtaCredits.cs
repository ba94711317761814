/*
 * Runs the credits screen. While the credits animation is in its configured state, holding a
 * finger eases playback speed toward zero and releasing eases it back to normal. When the animator
 * reaches FADE_OUT, the child space mini-game is switched on once, guarded by a flag.
 */
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0168
#pragma warning restore 0219

public class mtaCredits : MonoBehaviour
{
    public Animator _CreditsAnim;
    public string _CreditsState;
    public Text _VersionText;

    private int _iCreditsHash;
    private int _iFadeOutHash;

    private bool _bGameEnabled;
    private float _fSpeed = 1.0f;

    void Awake()
    {
        // Pump Analytic
        mtaSingleton<mtaAnalytics>.Instance.PumpAnalytic("Accueil::Credits");

        // The state hashes are computed once here, so Update only compares integers each frame.
        _iCreditsHash = mtaHelpers.BaseLayerHash(_CreditsState);
        _iFadeOutHash = mtaHelpers.BaseLayerHash("FADE_OUT");
    }

    void Update()
    {
        if (mtaHelpers.IsAnimatorStateAt(_CreditsAnim, _iCreditsHash))
        {
            if (mtaHelpers.IsFingerDown())
            {
                // Lerp with t = deltaTime × 5 (about 0.083 at 60 fps) takes a speed of 1.0 to
                // about 0.92 in one frame. Releasing uses the slower factor of 2.
                _fSpeed = Mathf.Lerp(_fSpeed, 0.0f, Time.deltaTime * 5.0f);
            }
            else
            {
                _fSpeed = Mathf.Lerp(_fSpeed, 1.0f, Time.deltaTime * 2.0f);
            }

            _CreditsAnim.speed = _fSpeed;
        }

        if (mtaHelpers.IsAnimatorStateAt(_CreditsAnim, _iFadeOutHash) && !_bGameEnabled)
        {
            gameObject.GetComponentInChildren<mtaSpaceGame>().EnabledGame = true;
            _bGameEnabled = true;
        }
    }

    public void mta_ReturnToMenu()
    {
        Application.LoadLevel("USER_SCREEN");
    }

}
