/*
 * A ScriptableObject asset that only holds one shock effect prefab.
 */
using UnityEngine;

[System.Serializable]
public class ShockObject : ScriptableObject
{ 
   public GameObject shockEffect;

}
