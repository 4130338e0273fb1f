using UnityEngine;

/// <summary>
/// The classic mode's camera; only its switch event is part of this code. True means the camera
/// follows the ball, so the players run.
/// </summary>
public class CameraController : MonoBehaviour
{
    public delegate void SwitchModeCamera(bool isFlag);
    public static SwitchModeCamera SwitchModeCam;
}
