// Stand-in for Unity's AudioClip (UnityEngine): a sound asset; Resources gives a blank one when the file exists.
namespace UnityEngine
{
    /// <summary>A sound asset (nothing is played).</summary>
    public class AudioClip : Object
    {
    }
}
