using UnityEngine;

/// <summary>
/// The interface texts in one language, as read from Translations/UI.
/// </summary>
public class UIWord
{
    public SystemLanguage lang;
    public string easy;
    public string medium;
    public string hard;
    public string sound;
    public string music;
    public string mainLanguage;
    public string learningLanguage;
    public string special;
    public string hint;
    public string rotation;
    public string doPlayServices;
    public string not;
    public string yes;
    public string signingIn;
    public string couldntSignIn;
    public string doLike;
    public string doRate;
    public string rate;
    public string doTell;
    public string writeHere;
}
