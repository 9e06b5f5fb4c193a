/*
 * Picks one of the shooting clips from a weapon's object name and plays it through NGUITools at
 * the inspector volume and pitch. Names are compared after "(Clone)" is removed, so an
 * instantiated weapon matches its prefab name. A name in none of the four groups plays nothing.
 */
using UnityEngine;

/// <summary>
/// Play the specified audio clip.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Play Sound")]
public class CarSounds : MonoBehaviour {
	/// <summary>
	/// Holds the last clip chosen and is unchanged when no name matches.
	/// </summary>
	private AudioClip audioClip;
	public AudioClip metalShootOne;
	public AudioClip metalShootMany;
	public AudioClip blasterShoot;
    public AudioClip PlazmaShoot;

	[Range(0f, 1f)] public float volume = 0.1f;
	[Range(0f, 2f)] public float pitch = 1f;

	public void PlaySound (string WeaponName) {
        // For example, "GunMK1(Clone)" becomes "GunMK1", which selects metalShootMany.
        WeaponName = WeaponName.Replace("(Clone)", string.Empty);
        // This plasma group and the blaster group below both play blasterShoot.
        if ((WeaponName == "PlasmaBlue") ||
            (WeaponName == "PlasmaRed") ||
            (WeaponName == "PlasmaYellow") ||
            (WeaponName == "GunOrganic2"))
        {
            audioClip = blasterShoot;
            NGUITools.PlaySound(audioClip, volume, pitch);
        }
        else
        if ((WeaponName == "GunMK1") ||
            (WeaponName == "GunMK2") ||
            (WeaponName == "MachineGun") ||
            (WeaponName == "VulcanGun"))
        {
            audioClip = metalShootMany;
            NGUITools.PlaySound(audioClip, volume, pitch);
        }
        else
        if ((WeaponName == "AntitankGun") ||
            (WeaponName == "HeavyMachineGun") ||
            (WeaponName == "AirGun") ||
            (WeaponName == "GunKiller") ||
            (WeaponName == "GunSD"))
        {
            // Heavier weapons in this group get the single-shot clip.
            audioClip = metalShootOne;
            NGUITools.PlaySound(audioClip, volume, pitch);
        }
        else
        if ((WeaponName == "BlasterBlue") ||
            (WeaponName == "BlasterGreen") ||
            (WeaponName == "BlasterRed") ||
            (WeaponName == "GunOrganic") ||
            (WeaponName == "GunAlienHell"))
        {
            audioClip = blasterShoot;
            NGUITools.PlaySound(audioClip, volume, pitch);
        }
        
	}
}
