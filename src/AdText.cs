using System;

/// <summary>
/// The custom ad feed's answer, read with JsonUtility.
/// </summary>
[Serializable]
public class AdText
{
    public string keyword;
    public string destUrl;
}
