/*
 * Builds a readable label for an object's method: "<null>" for a null object, otherwise the type
 * name after its last '/', plus "/method" when a method is given.
 */
using UnityEngine;


/// <summary>
/// A bunch of widely-used functions.
/// </summary>

public static class NGUITools {
    public static string GetFuncName(object obj, string method) {
        if (obj == null) return "<null>";
        string type = obj.GetType().ToString();
        int period = type.LastIndexOf('/');
        if (period > 0) type = type.Substring(period + 1);
        return string.IsNullOrEmpty(method) ? type : type + "/" + method;
    }
}
