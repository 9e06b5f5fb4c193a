/*
 * A training target that counts element-matching hits arriving by network RPC and, on the hit
 * after the count is full, stops its mover and hands off to a dissolve or drop animation. Start
 * puts it on the Blue team with control off and finds the HUD log; OnEnable clears the hit state,
 * so a target reactivated after a respawn starts fresh.
 */
using UnityEngine;

public class CarTraining : Car
{
    private HUDText logout;
    private bool destroyed = false;
    public int healthTarget = 1;
    public bool disolve = false;

    public int countHit = 0;
    /// <summary>
    /// Element a hit must carry to be counted; a value of 1 or lower accepts every element.
    /// </summary>
    public int elementTarget;

    private void Start()
    {
        controllOn = false;
        SetTeam(Team.Blue);
        logout = GameObject.Find("LogTextContainer/LogText").GetComponent<HUDText>();
    }

    private void OnEnable()
    {
        destroyed = false;
        countHit = 0;
    }

    [PunRPC]
    public void OnGunHit(float damage, int elementInt, int viewID, bool isGun)
    {
        // With healthTarget 1, a matching hit logs and sets countHit to 1, and the next hit of any
        // element destroys the target; a non-matching hit before that reaches neither branch.
        if (countHit < healthTarget && (elementInt == elementTarget || elementTarget <= 1))
        {
            logout.Add("Target hit", Color.red, 0);
            countHit += 1;
        }
        else if (countHit >= healthTarget && !destroyed)
        {
            GetComponent<TargetMover>().needMove = false;
            logout.Add("The target was destroyed", Color.red, 0);
            destroyed = true;
            if (disolve)
            {
                GetComponentInChildren<DisolveOnHit>().OnHit();
            }
            else
            {
                GetComponentInChildren<TargetAnim>().OnHit();
            }
        }
    }

    [PunRPC]
    public void OnGunHit2(float damage, int elementInt, int viewID, int classWeapons, string weaponName)
    {
        if (countHit < healthTarget && (elementInt == elementTarget || elementTarget <= 1))
        {
            logout.Add("Target hit", Color.red, 0);
            countHit += 1;
        }
        else if (countHit >= healthTarget && !destroyed)
        {
            GetComponent<TargetMover>().needMove = false;
            logout.Add("The target was destroyed", Color.red, 0);
            destroyed = true;
            if (disolve)
            {
                GetComponentInChildren<DisolveOnHit>().OnHit();
            }
            else
            {
                GetComponentInChildren<TargetAnim>().OnHit();
            }
        }
    }

    [PunRPC]
    private void OnWeapon(int typeAddWeapon, int numberCharges, double timeDestroy) { }
}
