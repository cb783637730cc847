/// <summary>
/// Steps of the cash-opening cutscene, in the order CashOpeningScreen plays them.
/// </summary>
public enum AnimationState
{
    DoorOpenWait,
    DoorKickShake,
    DoorKickAttempt,
    CameraKnockedBack,
    MoveToChestWait,
    MoveToChest,
    WaitForInput
}
