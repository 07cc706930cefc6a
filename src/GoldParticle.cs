using DG.Tweening;
using UnityEngine;

/// <summary>
/// A coin dropped at the landing spot; collect1 flies it to the camera's coin point and back into
/// the pool.
/// </summary>
public class GoldParticle : MonoBehaviour
{
    public void init(Vector3 pos)
    {
        // Coins scatter a little around the spot.
        transform.position = pos;
        transform.DOMove(pos + new Vector3(SMRand.randFloat(-2, 2), SMRand.randFloat(0, 2), SMRand.randFloat(-2, 2)), 0.3f);
    }

    public void collect1()
    {
        transform.DOMove(sm.camera.coinPos.position, 0.5f).OnComplete(() =>
        {
            sm.pool.putItem(gameObject);
        });
    }
}
