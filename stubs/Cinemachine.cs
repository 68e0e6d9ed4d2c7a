// Stand-in for Cinemachine: a virtual camera that keeps what it follows. Nothing is filmed.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow;
    }
}
