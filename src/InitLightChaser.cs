/*
 * Copies the inspector's active flag and start delay onto a LightChaserComponent once, in Start.
 */
using UnityEngine;

public class InitLightChaser : MonoBehaviour
{
    public bool IsActive;
    public LightChaserComponent LightChaser;
    public float StartDelay;

    void Start()
    {
        LightChaser.IsActive = IsActive;
        LightChaser.StartDelay = StartDelay;
    }
}
