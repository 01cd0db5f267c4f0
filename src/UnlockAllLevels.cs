/*
 * Marks every level unlocked in the save data and writes it out.
 */
using UnityEngine;

public class UnlockAllLevels : MonoBehaviour {

    public SaveData saveData;

    public void UnlockLevels() {
        saveData.UnlockAllLevels();
        saveData.Save();
    }
}
