using System;

/// <summary>
/// Unity serializes these fields by name, so renaming one loses values stored under the old name.
/// </summary>
[Serializable]
public class Description
{
    public string ID;
    public string TitleKey;
    public string TextKey;
}
