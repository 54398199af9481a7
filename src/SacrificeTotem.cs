using UnityEngine;

/// <summary>
/// A totem by the arena: its pillar opens while a sacrifice is ready and closes once it is used.
/// </summary>
public class SacrificeTotem : MonoBehaviour {
    /// <summary>
    /// GameManager and EffectHolder index their arrays by these values.
    /// </summary>
    public enum TotemType { Twin_Score, Neptune_Heal, Pluto_Damage, Mars_Damage }

    public PilarAnimation Pilar;

    public void Enable() {
        Pilar.Open();
    }

    public void Disable() {
        Pilar.Close();
    }
}
