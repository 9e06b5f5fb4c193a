using UnityEngine;

public class CarUltTraining : CarUlt
{
    [PunRPC]
    public void DrakoDot(int damageDealer, float p_burningTime, int p_probExplosion, float p_damageUltProcent, int elementInt)
    {
        // Each DrakoDot call becomes one OnGunHit2 hit on every client, with element argument 1.
        GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, 1f, 1, elementInt, 5, string.Empty);
    }
}
