/// <summary>
/// None is 0, the default of GameCamera.currentCameraEffect and of a character's data.
/// </summary>
public enum CameraEffect
{
    None,
    GrayScale
}
