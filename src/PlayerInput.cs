/*
 * On each pointer press it reverses every tracked bullet that is in the point or near-miss zone
 * and marks near-miss bullets for deletion. It then tells the score manager whether any near-miss
 * was tapped. The list is the spawner's own list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInput : MonoBehaviour
{
    public List<GameObject> bullets = new List<GameObject>();
    void Update()
    {
        // Destroyed bullets compare equal to null in Unity, so this drops them every frame, even
        // when there is no press.
        bullets.RemoveAll(b => b == null);

        if (!Pointer.current.press.wasPressedThisFrame)
            return;

        bool nearMissInput = false;

        if (NearMissManager.bulletInZone)
        {
            VFXManager.Instance.SlowMo(0.2f, 0.8f);
            VFXManager.Instance.ScreenShake(0.1f, 0.1f);
        }

        foreach (var bullet in bullets)
        {
            if (bullet == null) continue;

            Bullet b = bullet.GetComponent<Bullet>();
            if (b == null) continue;

            // 🎯 POINT ZONE (normal input)
            if (b.bulletState == BulletStates.inPointZone || b.bulletState == BulletStates.inNearMissZone)
            {
                b.Reverse();
            }

            // ⚠️ NEAR MISS ZONE (input refunds heat)
            if (b.bulletState == BulletStates.inNearMissZone)
            {
                b.bulletState = BulletStates.markForDeletion;
                nearMissInput = true;
            }
        }

        ScoreManager.Instance.NearMissMultiplierManager(nearMissInput);
    }

    public bool nearMissPlayerManager(Bullet bullet)
    {
        if (bullet.bulletState == BulletStates.inNearMissZone)
        {
            return true;
        }
        return false;
    }
}
