// Stand-in for the game's own classes that the mod uses: plain components holding the values the
// mod reads and writes. The game itself is not rebuilt.
using UnityEngine;

namespace StressLevelZero
{
    public class RigScreenOptions : MonoBehaviour
    {
        public Options m_Options = new Options();
        public Camera cam;

        // Steps to the next camera mode, wrapping round after the last.
        public void ToggleCameraMode() => m_Options.cameraMode = (Options.CameraMode)(((int)m_Options.cameraMode + 1) % 3);

        public class Options
        {
            public enum CameraMode { OFF, FOLLOW, SPECTATOR }

            public CameraMode cameraMode;
        }
    }
}

namespace StressLevelZero.Props.Weapons
{
    public class FlyingGun : MonoBehaviour
    {
        public float maxSpeed;
    }
}

public class ThirdPersonCameraController : MonoBehaviour
{
    public float rightDistance;
    public float upDistance;
    public float camDistance;
    public float moveSpeed;
    public float rotateLookSpeed;
}

public class Data_Manager : MonoBehaviour
{
}
