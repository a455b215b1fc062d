// Stand-in for the Skidmarks script: keeps the laid marks as plain data in a ring buffer (nothing drawn).
using System.Collections.Generic;
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
    public struct Mark
    {
        public Vector3 pos, normal, posl, posr;
        public float intensity;
        public int lastIndex; // the mark this one joins in a strip, -1 when it starts a strip
    }

    public int maxMarks = 1024;
    public float markWidth = 0.275f;
    public List<Mark> marks = new List<Mark>();
    int markCount;

    public void InitSkidmarks()
    {
        marks.Clear();
        markCount = 0;
    }

    // Lays a mark markWidth wide across the direction of travel; returns its index, to pass back as lastIndex.
    public int AddSkidMark(Vector3 pos, Vector3 normal, Vector3 velocity, float intensity, int lastIndex)
    {
        Vector3 side = Vector3.Cross(velocity, normal).normalized * (markWidth * 0.5f);
        return AddSkidMark(pos, pos + side, pos - side, normal, normal, velocity, intensity, lastIndex);
    }

    // Lays a mark between two given edge points (a board sliding sideways).
    public int AddSkidMark(Vector3 pos, Vector3 posl, Vector3 posr, Vector3 norl, Vector3 norr, Vector3 velocity, float intensity, int lastIndex)
    {
        if (intensity <= 0f) return -1;
        var m = new Mark { pos = pos, normal = (norl + norr).normalized, posl = posl, posr = posr, intensity = Mathf.Clamp01(intensity), lastIndex = lastIndex };
        int index = markCount % maxMarks;
        if (index < marks.Count) marks[index] = m; else marks.Add(m);
        markCount++;
        return index;
    }
}
