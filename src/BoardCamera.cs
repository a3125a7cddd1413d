/*
 * Sets the orthographic size to half the screen height so one world unit maps to one pixel, and
 * briefly shakes the camera. Shake offsets the camera every 0.01 s by up to shakeAmount per axis.
 * After 0.3 s, StopShaking cancels this and restores the position saved in Start.
 */
using UnityEngine;

public class BoardCamera : MonoBehaviour
{
    [SerializeField]
    private Camera myCamera = null;
    Vector3 position;

    private void Awake()
    {
        myCamera.orthographicSize = Screen.height / 2;
    }

    void Start()
    {
        position = transform.position;
    }
    public void Shake()
    {
        InvokeRepeating("CameraShake", 0f, 0.01f);
        Invoke("StopShaking", 0.3f);
    }
    void CameraShake()
    {

        float amountX = Random.Range(-1f, 1f) * Singleton<BoardManager>.Instance.shakeAmount;
        float amountY = Random.Range(-1f, 1f) * Singleton<BoardManager>.Instance.shakeAmount;

        Vector3 pos = myCamera.transform.position;
        // Offsets add to the current position, so each tick builds on the last one.
        pos.y += amountX;
        pos.x += amountY;

        myCamera.transform.position = pos;
    }
    void StopShaking()
    {
        CancelInvoke("CameraShake");
        myCamera.transform.position = position;
    }
}
