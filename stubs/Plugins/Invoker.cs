// Stand-in for the Invoker plug-in (not served by any registry): calls a delegate after a delay in
// real time, from a hidden object that survives scene loads. The delegate Invokable is the game's
// own (src/SharingSetScript.cs).
using System.Collections.Generic;
using UnityEngine;

public static class Invoker
{
    static AttesaInvoker attesa;

    public static void InvokeDelayed(Invokable metodo, float secondi)
    {
        if (!attesa)
        {
            var go = new GameObject("~Invoker");
            Object.DontDestroyOnLoad(go);
            attesa = go.AddComponent<AttesaInvoker>();
        }
        attesa.chiamate.Add((metodo, Time.unscaledTime + secondi));
    }
}

public class AttesaInvoker : MonoBehaviour
{
    internal readonly List<(Invokable metodo, float quando)> chiamate = new List<(Invokable, float)>();

    /// <summary>A call whose object has been destroyed meanwhile is dropped.</summary>
    void Update()
    {
        foreach (var chiamata in chiamate.ToArray())
        {
            if (Time.unscaledTime < chiamata.quando) continue;
            chiamate.Remove(chiamata);
            if (!(chiamata.metodo.Target is Object o) || o) chiamata.metodo();
        }
    }
}
