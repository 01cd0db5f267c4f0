/*
 * Each frame counts every Tower in the scene and sums one surcharge step per tower, capped at five
 * steps. Three towers give 50 + 70 + 100 = 220, and seven give the full 420. Buy buttons add this
 * total to base prices, and sell refunds use sellcostMultiplier.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerCostMultiplier : MonoBehaviour
{
    public static TowerCostMultiplier instance;
    public List<Tower> activeTowers;
    public float towerCostRaiseAmountCurrent;
    public float[] towerCostRaiseAmountPerTower = new float[] { 50, 70, 100, 100, 100};
    public float sellcostMultiplier = 0.5f;
    
    void Start()
    {
        instance = this;
        activeTowers = new List<Tower>();
    }

    void Update()
    {
        activeTowers.Clear();
        Tower[] tempTowers = FindObjectsOfType<Tower>();
        foreach(Tower tower in tempTowers)
        {
            activeTowers.Add(tower);
        }

        towerCostRaiseAmountCurrent = 0;

        for (int i = 0; i < activeTowers.Count; i++)
        {
            if (i >= towerCostRaiseAmountPerTower.Length)
            {
                return;
            }

            towerCostRaiseAmountCurrent += towerCostRaiseAmountPerTower[i];
        }
    }
}
