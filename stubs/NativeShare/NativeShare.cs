// Stand-in for the NativeShare plug-in (the system share sheet): records what would be shared and logs it.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class NativeShare
{
    public static readonly List<string> Sent = new List<string>();

    private readonly List<string> files = new List<string>();
    private string subject = string.Empty;
    private string text = string.Empty;

    public NativeShare AddFile(string filePath)
    {
        files.Add(filePath);
        return this;
    }

    public NativeShare SetSubject(string value)
    {
        subject = value;
        return this;
    }

    public NativeShare SetText(string value)
    {
        text = value;
        return this;
    }

    // Only files that exist are handed to the share sheet.
    public void Share()
    {
        List<string> existing = files.FindAll(File.Exists);
        string line = "files=" + string.Join(",", existing) + " subject=" + subject + " text=" + text;
        Sent.Add(line);
        Debug.Log("[NativeShare] " + line);
    }
}
