/*
 * Keeps one scene-wide handle to a Cinemachine virtual camera so any code can change what it
 * follows; a newer instance destroys the older one's GameObject in Awake.
 */
using Cinemachine;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance;
    public CinemachineVirtualCamera virtualCamera;

    void Awake()
    {
        if (Instance)
        {
            Destroy(Instance.gameObject);
        }

        Instance = this;
    }

    public static void SetCameraFollow(GameObject go)
    {
        if (Instance)
        {
            Instance.virtualCamera.Follow = go.transform;
        }
    }
}
