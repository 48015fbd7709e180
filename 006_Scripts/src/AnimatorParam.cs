using System;

public enum AnimatorParameterType
{
    Trigger,
    Boolean,
    Float,
    Integer
}

/// <summary>
/// An animator parameter to set; Value boxes a bool, float or int to match Type.
/// </summary>
[Serializable]
public class AnimatorParam
{
    public string Name;
    public AnimatorParameterType Type;
    public object Value;
}
