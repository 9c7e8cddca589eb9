using System.Collections.Generic;
using UnityEngine;

public enum SFX
{
    shot, nearMiss, perfectHit, playerDeath, uiClick,

}
public class SFXManager : MonoBehaviour
{
    public List<AudioSource> audiosources = new List<AudioSource>();

    /// <summary>
    /// List order must match the SFX enum, with shot at index 0, nearMiss at 1, and so on. A
    /// shorter list throws for the later values.
    /// </summary>
    public void PlaySFX(SFX sfx)
    {
        audiosources[(int)sfx].Play();
    }



    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
