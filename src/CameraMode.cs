public enum CameraMode
{
    Idle,
    FollowChar,
    ConstantMove,
    CloseUp,
    ObjectPreview,
    ObjectPreviewEnd
}
