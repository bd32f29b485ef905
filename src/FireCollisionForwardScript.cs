/*
 * Hands each collision on this object, together with this GameObject, to the assigned
 * ICollisionHandler.
 */
using System;              using System.Collections.Generic;              using System.Linq;              using System.Text;              using UnityEngine;              namespace DigitalRuby.PyroParticles
{
public class FireCollisionForwardScript : MonoBehaviour
{
public ICollisionHandler CollisionHandler;

    public void OnCollisionEnter(Collision col)
    {
CollisionHandler.HandleCollision(gameObject, col);
    }
}
}
