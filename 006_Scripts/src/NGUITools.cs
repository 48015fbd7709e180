/*
 * Builds a "Type/method" label from an object's type name, or just the type name when method is
 * empty, and "<null>" for a null object.
 */
using UnityEngine;
using System;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public static class NGUITools
{
    static public string GetFuncName(object obj, string method)
    {
        if (obj == null)
        {
            return "<null>";
        }
        String type = obj.GetType().ToString();
        // Keeps only the text after the last '/'; a '/' at index 0 is left in place.
        int period = type.LastIndexOf('/');
        if (period > 0)
        {
            type = type.Substring(period + 1);
        }
        return string.IsNullOrEmpty(method) ? type : type + "/" + method;
    }
}
