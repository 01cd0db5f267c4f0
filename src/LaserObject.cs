/*
 * Asset holding three per-level laser effect prefabs and an impact prefab.
 */
using UnityEngine;

[System.Serializable]
public class LaserObject : ScriptableObject
{
  public GameObject laserEffectLvl1;
  public GameObject laserEffectLvl2;
  public GameObject laserEffectLvl3;
  public GameObject laserImpactEffect;

}
