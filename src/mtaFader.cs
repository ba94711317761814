using UnityEngine;

public class mtaFader : mtaSingleton<mtaFader>
{
    public Texture2D FadeOutTexture;
    public float _fFadeSpeed = 0.8f;

    private int _iDrawDepth = 1000;
    private float _fAlpha = 1.0f;
    private int _iFadeDirection = -1;

    void Start()
    {
        // Overrides the initial alpha of 1. With direction -1 the overlay stays clear until
        // BeginFade(1).
        _fAlpha = 0.0f;
    }

    void OnGUI()
    {
        // Alpha moves by direction × speed per second and is clamped to 0..1, so 0.8 gives a 1.25
        // s fade. OnGUI can run several times per frame; only the repaint applies the step.
        if (Event.current.type == EventType.Repaint)
            _fAlpha += _iFadeDirection * _fFadeSpeed * Time.deltaTime;
        _fAlpha = Mathf.Clamp01(_fAlpha);

        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, _fAlpha);
        GUI.depth = _iDrawDepth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), FadeOutTexture);
    }

    /// <summary>
    /// 1 darkens and -1 clears. Returns the speed so callers can time the fade.
    /// </summary>
    public float BeginFade(int iDir)
    {
        _iFadeDirection = iDir;
        return _fFadeSpeed;
    }

    public float OnMetaLevelUnLoad()
    {
        _fAlpha = 0.0f;
        return BeginFade(1);
    }

    public float OnMetaLevelLoad()
    {
        _fAlpha = 1.0f;
        return BeginFade(-1);
    }

    void Update()
    {

    }
}
