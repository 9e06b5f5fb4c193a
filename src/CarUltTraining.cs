using UnityEngine;

public class CarUltTraining : CarUlt
{
    [PunRPC]
    public void DrakoDot(int damageDealer, float p_burningTime, int p_probExplosion, float p_damageUltProcent, int elementInt)
    {
        // Each DrakoDot call becomes one OnGunHit2 hit on every client, of the ult's element.
        GetComponent<PhotonView>().RPC("OnGunHit2", PhotonTargets.All, 1f, elementInt, 1, 5, string.Empty);
    }
}
