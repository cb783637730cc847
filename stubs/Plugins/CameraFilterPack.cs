// Stands in for Camera Filter Pack's grey-scale filter: a plain component; no image effect is drawn.
using UnityEngine;

public class CameraFilterPack_Color_GrayScale : MonoBehaviour
{
}
