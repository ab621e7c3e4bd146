// Stand-in for Unity: UnityEngine.Video.VideoPlayer (holds its url and target; no video is decoded)
namespace UnityEngine.Video;

public sealed class VideoPlayer : Behaviour
{
    public string url { get; set; }
    public RenderTexture targetTexture { get; set; }
}
