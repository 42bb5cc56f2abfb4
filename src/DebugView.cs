/*
 * Logs every List element or Dictionary pair passed as object at error level, or runs an action on
 * each list element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugView {
  
    public static void DebugArray<T1>(object array){
        // A value of any other type, even a List of another element type, makes the as cast null
        // and ForEach throw.
        List<T1> debugArr = array as List<T1>;
        debugArr.ForEach((item) => {
            Debug.LogError(item);
        });
    }

    public static void DebugDict<T1, T2>(object obj){
        Dictionary<T1, T2> debugDict = obj as Dictionary<T1, T2>;
        foreach(KeyValuePair<T1, T2> pair in debugDict){
            Debug.LogError(pair.Key + " " + pair.Value);
        }
    }

    public static void DebugArrayInst<T1>(object array, Action<T1> instraction){
        List<T1> debugArr = array as List<T1>;
        debugArr.ForEach((item) => {
            instraction(item);
        });
    }
}
