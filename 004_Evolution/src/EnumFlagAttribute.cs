/*
 * Unity property attribute that carries an optional name string for a drawer to read.
 */
using UnityEngine;
 
public class EnumFlagAttribute : PropertyAttribute
{
    public string enumName;

    public EnumFlagAttribute() { }
    public EnumFlagAttribute(string name)
    {
        enumName = name;
    }
}
