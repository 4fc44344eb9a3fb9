/*
 * MonoBehaviour whose Start and Update methods are empty.
 */
using UnityEngine;

/// <summary>
/// UI控制器
/// </summary>
public class PuzzleCameraUIController : MonoBehaviour
{
    #region
    void Start()
    {
    }

    void Update()
    {
    }
    #endregion
}
