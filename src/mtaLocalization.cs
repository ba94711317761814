/*
 * Singleton holding the language settings and warming up a font. On Start it finds a font named
 * Arial and requests a fixed set of glyphs across several frames. It then sets subtitle and voice
 * languages from the device's system language.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class mtaLocalization : mtaSingleton<mtaLocalization> {

	public mtaLocalization()
	{
	}

	// Use this for initialization
	void Start () 
	{
        CacheFont();
        GetDefaultConfigs();
	}

    void GetDefaultConfigs()
    {

        SystemLanguage _DeviceLanguage = Application.systemLanguage;
        // A French system language selects French; every other language falls back to English. The
        // voice language then copies whichever was chosen.
        switch (_DeviceLanguage)
        {
            case SystemLanguage.French:
                SubtitleLanguage = MetaLanguage.French;
                break;

            default:
                SubtitleLanguage = MetaLanguage.English;
                break;
        }

        VoiceLanguage = SubtitleLanguage;
        WithSubtitles = false;
        WithVoice = true;
        
    }

    public static int NumberOfLanguages
    {
        get { return 3; }
    }

    public MetaLanguage SubtitleLanguage
    {
        get;
        set;
    }

    public MetaLanguage VoiceLanguage
    {
        get;
        set;
    }

    public bool WithSubtitles
    {
        get;
        set;
    }

    public bool WithVoice
    {
        get;
        set;
    }

    /// <summary>
    /// Each character is requested separately, at size 29 in the normal style, by the coroutine
    /// below.
    /// </summary>
    static readonly string kPrecacheFontGlyphsString = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZâ0123456789!#$*`:;\"',.?/ ";

    void CacheFont()
    {
        Font[] myFonts = Resources.FindObjectsOfTypeAll<Font>();
        for (int i = 0; i < myFonts.Length; i++)
        {
            if (myFonts[i].name == "Arial")
            {
                StartCoroutine(__PrecacheFontGlyphs(myFonts[i], 29, FontStyle.Normal, kPrecacheFontGlyphsString));
                break;
            }
        }
    }

    IEnumerator __PrecacheFontGlyphs(Font theFont, int fontSize, FontStyle style, string glyphs)
    {
        for (int i = 0; i < glyphs.Length; i++)
        {
            theFont.RequestCharactersInTexture(glyphs[i].ToString(), fontSize, style);
            // Yields after characters 0, 5, 10 and so on. The first character is requested alone,
            // and each later frame then requests five more.
            if (i % 5 == 0)
            {
                yield return null;
            }
        }
        yield break;
    }
}
