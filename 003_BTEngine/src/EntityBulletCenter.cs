/*
 * Relays trigger contacts from a second collider to its EntityBullet and picks the collision layer
 * for the bullet type.
 */
using UnityEngine;

public class EntityBulletCenter : MonoBehaviour
{
    public EntityBullet _bullet;
    public void OnTriggerEnter(Collider other)
    {
        _bullet.ProcessHit(other);
    }

    public void OnTriggerStay(Collider other)
    {
        _bullet.ProcessHit(other);
    }

    public void SetType(int type)
    {
        if (type == 1)
        {
            NGUITools.SetLayer(this.gameObject, LayerMask.NameToLayer("BulletType_1"));
        }
        else if (type == 2)
        {
            NGUITools.SetLayer(this.gameObject, LayerMask.NameToLayer("BulletType_2"));
        }
        else if (type == 3)
        {
            NGUITools.SetLayer(this.gameObject, LayerMask.NameToLayer("BulletType_3"));
        }
        else
        {
            // Any type other than 1 or 2 uses the BulletType_3 layer.
            NGUITools.SetLayer(this.gameObject, LayerMask.NameToLayer("BulletType_3"));
        }
    }
}
