// Stand-in for the Skidmarks script: it keeps each mark and its strip; drawing the marks is the
// renderer's and is not rebuilt here.
using System.Collections.Generic;
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
    public struct Mark
    {
        public Vector3 position, normal;
        public float intensity;
        public int previous;
    }

    /// <summary>Every mark laid so far; previous is -1 where a strip starts.</summary>
    public readonly List<Mark> Marks = new List<Mark>();

    public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex)
    {
        Marks.Add(new Mark { position = pos, normal = normal, intensity = Mathf.Clamp01(intensity), previous = lastIndex });
        return Marks.Count - 1;
    }
}
