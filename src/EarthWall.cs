using UnityEngine;
using System.Collections;

/// <summary>
/// Creates a wall/rock that comes up from the earth to defend the racer from incoming damage
/// </summary>
public class EarthWall : Poolable
{
    public GameObject rock;
    public float MoveY;
    public float MoveSpeed;
    public float LifeSpan = 7f;

    public override void Spawned()
    {
        base.Spawned();

        Hashtable hash = new Hashtable();
        hash.Add("ease", LeanTweenType.easeOutCubic);
        // Raises the rock by MoveY over MoveSpeed seconds, then after LifeSpan lowers it by the
        // same amount.
        LeanTween.moveY(rock, rock.transform.position.y + MoveY, MoveSpeed, hash);
        Invoke("Rollback", LifeSpan);
    }

    private void Rollback()
    {
        Hashtable hash = new Hashtable();
        hash.Add("ease", LeanTweenType.easeOutCubic);
        LeanTween.moveY(rock, rock.transform.position.y - MoveY, MoveSpeed * 2f, hash);
        // The lowering tween lasts MoveSpeed * 2 but recycling happens after MoveSpeed, so the
        // rock is pooled halfway down.
        Invoke("Expire", MoveSpeed);
    }

    private void Expire()
    {
        PrefabPool.Instance.Recycle(PoolType.Effect_EarthWall, gameObject);
    }
}
