/// <summary>
/// Mode de fonctionnement de la caméra.
/// </summary>
public enum CamMode
{
    /// <summary>
    /// This is the first member, so it is the value of an unset CamMode.
    /// </summary>
    None,
    Basic,
    GoTo,
    FollowTarget,
    RotateAround,
    AlignWithTrack
}
