/// <summary>
/// The page particles that GamePageManager.PlayParticle can play.
/// </summary>
public enum EGameParticle {
    /// <summary> Small burst where two things come together. </summary>
    TOGETHER,
    /// <summary> Full-screen burst. </summary>
    QUANPING,
    /// <summary> Smaller full-screen burst. </summary>
    QUANPINGSMALL
}
