using UnityEngine;

/// <summary>
/// Where a task tutorial's camera pan starts and ends.
/// </summary>
public class TaskTutorialData
{
    public Vector3 PositionInit { get; set; }
    public Vector3 PositionEnd { get; set; }
}
