// Stand-in for the NativeShare plug-in (not served by any registry): there is no share sheet here,
// so Share prints what would go to the phone's share sheet.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    readonly List<string> file = new List<string>();
    string soggetto = "", testo = "";

    public NativeShare AddFile(string filePath, string mime = null) { file.Add(filePath); return this; }
    public NativeShare SetSubject(string subject) { soggetto = subject ?? ""; return this; }
    public NativeShare SetText(string text) { testo = text ?? ""; return this; }

    public void Share() =>
        Debug.Log("NativeShare: file=" + string.Join(", ", file) + " | subject=" + soggetto + " | text=" + testo);
}
